/*
 * Holds the rows of a scrolling list, the window of rows currently on screen, and the current
 * selection. Add numbers each item by position and links it to the previous item through Prev and
 * Next, so the items form a chain in list order. Setting Height derives Visible, the number of
 * 20-pixel rows that fit below a 20-pixel top band. First and End bound the shown window; ScrollUp
 * and ScrollDown move First, update each item's Visible flag, and call Rebound to place the shown
 * rows. HitInfo and HitHover test only rows inside that window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using AudioPlayer.Entity;
using AudioPlayer.Plugin.Storage;

namespace AudioPlayer.GUI.List
{
    class ListCollection : BaseEntity, IEnumerable<ListItem>
    {
        /// <summary>
        /// Items and SelectedItems are created here, so both getters return lists from the start.
        /// Height must be set before Visible holds a computed row count.
        /// </summary>
        public ListCollection( )
        {
            First = 0;
            Items = new List<ListItem>( );
            SelectedItems = new List<ListItem>( );
        }

        /// <summary>
        /// Index is taken before the item is stored, so it equals the item's position. The new item
        /// becomes the tail of the chain with Next null, and the previous tail is pointed at it.
        /// The item must not be null.
        /// </summary>
        public void Add ( ListItem item )
        {
            item.Index = Count;

            if ( Count > 0 )
            {
                this [ Count - 1 ].Next = item;
                item.Prev = this [ Count - 1 ];
            }
            item.Next = null;
            Items.Add( item );
        }

        public void AddRange ( ListItem[] items )
        {
            for ( int i = 0; i < items.Length; ++i )
            {
                Add( items [ i ] );
            }
        }

        public void AddRange ( IList<ListItem> items )
        {
            for ( int i = 0; i < items.Count; ++i )
            {
                Add( items [ i ] );
            }
        }

        /// <summary>
        /// Places only rows First to End - 1, stacked from y 20 in 20-pixel steps at the list's
        /// full Width. Rows outside the window keep their earlier Bounds, which the hit tests never
        /// look at.
        /// </summary>
        public void Rebound ( )
        {
            if ( HasItems )
            {
                int y = 20;
                int x = 0;

                for ( int i = First; i < First + Visible; ++i )
                {
                    // End can pass Count when fewer rows remain than fit, so positions past the
                    // last item are skipped.
                    if ( i < Count )
                    {
                        this [ i ].Bounds = new Rectangle(x, y, Width, 20);
                        y += 20;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the item and selection lists and returns the window to the top; the items'
        /// Selected flags and links are left as they were.
        /// </summary>
        public void Clear ( )
        {
            Items.Clear( );
            SelectedItems.Clear( );
            First = 0;
        }

        public void ScrollUp ( )
        {
            ScrollUp( 1 );
        }

        public void ScrollDown ( )
        {
            ScrollDown( 1 );
        }

        /// <summary>
        /// First is clamped at 0: with First 5 and step 3 it becomes 2, and with First 2 and step 3
        /// it becomes 0. The new window First to End is shown, and up to step rows just below it,
        /// which slid out of view, are hidden. With Visible 9 and First 2, rows 2 to 10 are shown
        /// and rows 11 to 13 hidden.
        /// </summary>
        public void ScrollUp ( int step )
        {
            if ( First - step > 0 )
            {
                First -= step;
            }
            else
            {
                First = 0;
            }

            SetVisibility( true, First, End );
            SetVisibility( false, End, End + step );

            Rebound( );
        }

        public void ScrollDown ( int step )
        {
            // Moves by the full step only while the window still ends before Count. Otherwise the
            // window snaps to the last Visible rows, and a list no longer than Visible leaves
            // First as it is. With Count 50, Visible 9 and First 40, a step of 3 gives 52, which
            // is not below 50, so First becomes 41.
            if ( First + Visible + step < Count )
            {
                First += step;
            }
            else if ( ( Count - Visible ) > 0 )
            {
                First = ( Count - Visible );
            }
            // The start is kept at zero when the clamp moved First by less than the step.
            SetVisibility( false, Math.Max( 0, this.First - step ), this.First );
            // Continuing that example, rows 38 to 40 were just hidden and rows 41 to 49 are shown
            // here; End is 50.
            SetVisibility( true, this.First, End );

            Rebound( );
        }

        /// <summary>
        /// Returns the first on-screen row whose Bounds contain the point, or null. Only the window
        /// is searched, so old Bounds of scrolled-out rows are never matched.
        /// </summary>
        public ListItem HitInfo ( Point p )
        {
            for ( int i = First; i < End; ++i )
            {
                if ( i < Count )
                {
                    ListItem item = this [ i ];
                    if ( item.Bounds.Contains( p ) )
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the same window search as HitInfo and returns the same row for a given point.
        /// </summary>
        public ListItem HitHover ( Point p )
        {
            for ( int i = First; i < End; ++i )
            {
                if ( i < Count )
                {
                    ListItem item = this [ i ];
                    if ( item.Bounds.Contains( p ) )
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public void SetVisibility ( bool visible )
        {
            for ( int i = 0; i < Count; ++i )
            {
                this [ i ].Visible = visible;
            }
        }

        /// <summary>
        /// A start at or past Count changes nothing.
        /// </summary>
        public void SetVisibility ( bool visible, int start )
        {
            if ( start < Count )
            {
                for ( int i = start; i < Count; ++i )
                {
                    this [ i ].Visible = visible;
                }
            }
        }

        /// <summary>
        /// Stops at Count, so an end past the list is allowed. A negative start reaches the
        /// indexer; any exception is caught and written to the console instead of propagating.
        /// </summary>
        public void SetVisibility ( bool visible, int start, int end )
        {
            try
            {
                for ( int i = start; i < end; ++i )
                {
                    if ( Count > i )
                    {
                        this [ i ].Visible = visible;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch
            {
                Console.WriteLine( "Error: ListCollection.SetVisible(int start,int end)" );
            }
        }

        /// <summary>
        /// For each given item, points Prev and Next back at its neighbours by Index in this
        /// collection. Only items with a row on both sides are also marked Selected. The first row
        /// gets just Next, when a second row exists, and the last row gets just Prev.
        /// </summary>
        public void SetSlideDefault ( IList<ListItem> list )
        {
            for ( int i = 0; i < list.Count; ++i )
            {
                ListItem item = list [ i ];
                if ( item.Index > 0 && ( item.Index + 1 ) < Count )
                {
                    item.Next = this [ item.Index + 1 ];
                    item.Prev = this [ item.Index - 1 ];
                    item.Selected = true;
                }
                else
                {
                    if ( item.Index == 0 )
                    {
                        if ( ( item.Index + 1 ) < Count )
                        {
                            item.Next = this [ item.Index + 1 ];
                        }
                    }
                    else
                    {
                        item.Prev = this [ item.Index - 1 ];
                    }
                }
            }
        }

        /// <summary>
        /// Links the given items to each other in the list's order rather than by their positions
        /// in the collection. For items A, B, C: A gets Prev null and Next B, B links to A and C,
        /// and C gets Prev B and Next null. A single item is left unchanged.
        /// </summary>
        public void SetSlideSelect ( IList<ListItem> list )
        {
            for ( int i = 0; i < list.Count; ++i )
            {
                if ( i > 0 && ( i + 1 ) < list.Count )
                {
                    list [ i ].Next = list [ i + 1 ];
                    list [ i ].Prev = list [ i - 1 ];
                }
                else
                {
                    if ( i == 0 )
                    {
                        if ( list.Count > 1 )
                        {
                            list [ i ].Next = list [ i + 1 ];
                            list [ i ].Prev = null;
                        }
                    }
                    else
                    {
                        if ( list.Count > 1 )
                        {
                            list [ i ].Prev = list [ i - 1 ];
                            list [ i ].Next = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item with its Prev and Next when they are set, so up to three items in chain
        /// order. An index outside 0 to Count - 1 yields an empty list.
        /// </summary>
        public IList<ListItem> GetNeighbours ( int index )
        {
            IList<ListItem> list = new List<ListItem>( );
            if ( index >= 0 && Count > index )
            {
                var item = this [ index ];

                if ( item.Prev != null )
                {
                    list.Add( item.Prev );
                }

                list.Add( item );

                if ( item.Next != null )
                {
                    list.Add( item.Next );
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the given item's own links, which may come from SetSlideSelect rather than
        /// collection order; the item must not be null.
        /// </summary>
        public IList<ListItem> GetNeighbours ( ListItem item )
        {
            IList<ListItem> list = new List<ListItem>( );

            if ( item.Prev != null )
            {
                list.Add( item.Prev );
            }

            list.Add( item );

            if ( item.Next != null )
            {
                list.Add( item.Next );
            }

            return list;
        }

        /// <summary>
        /// Clears the Selected flag of each selected item but keeps the items in SelectedItems.
        /// </summary>
        public void SelectNone ( )
        {
            if ( SelectedItems != null )
            {
                for ( int i = 0; i < SelectedItems.Count; ++i )
                {
                    SelectedItems [ i ].Selected = false;
                }
            }
        }

        public override string ToString ( )
        {
            return String.Format( "Count:{0}", Count );
        }

        /// <summary>
        /// The getter gives the first selected item or null. The setter replaces the whole
        /// selection with that one item, recreating the list if it was set to null, and changes no
        /// Selected flag.
        /// </summary>
        public ListItem SelectedFirst
        {
            get
            {
                if ( SelectedItems != null )
                {
                    if ( SelectedItems.Count > 0 )
                    {
                        return SelectedItems [ 0 ];
                    }
                }
                return null;
            }
            set
            {
                if ( SelectedItems != null )
                {
                    SelectedItems.Clear( );
                    SelectedItems.Add( value );
                }
                else
                {
                    SelectedItems = new List<ListItem>( );
                    SelectedItems.Add( value );
                }
            }
        }

        public IList<ListItem> SelectedItems
        {
            get
            {
                return GetValue<IList<ListItem>>( "SelectedItems" );
            }
            set
            {
                SetValue<IList<ListItem>>( "SelectedItems", value );
            }
        }

        public int SelectedCount
        {
            get
            {
                if ( SelectedItems != null )
                {
                    return SelectedItems.Count;
                }
                return 0;
            }
        }
        public ListItem Hover
        {
            get
            {
                return GetValue<ListItem>( "Hover" );
            }
            set
            {
                SetValue<ListItem>( "Hover", value );
            }
        }

        public ListItem this [ int index ]
        {
            get
            {
                return Items [ index ];
            }
            set
            {
                Items [ index ] = value;
            }
        }

        protected List<ListItem> Items
        {
            get
            {
                return GetValue<List<ListItem>>( "Items" );
            }
            set
            {
                SetValue<List<ListItem>>( "Items", value );
            }
        }

        /// <summary>
        /// Inclusive
        /// </summary>
        public int First
        {
            get
            {
                return GetValue<int>( "First" );
            }
            set
            {
                SetValue<int>( "First", value );
            }
        }

        /// <summary>
        /// Exclusive
        /// </summary>
        public int End
        {
            // Can exceed Count when fewer items remain than fit, which is why every loop up to End
            // also checks against Count.
            get
            {
                return First + Visible;
            }
        }

        /// <summary>
        /// How many fits inside the defined height.
        /// </summary>
        public int Visible
        {
            get
            {
                return GetValue<int>( "Visible" );
            }
        }

        public int Height
        {
            get
            {
                return GetValue<int>( "Height" );
            }
            set
            {
                // Zero and negative heights are ignored. The top 20 pixels are left out, matching
                // Rebound's start at y 20, and each row takes 20 pixels, rounding down: Height 210
                // gives (210 - 20) / 20 = 9 rows. Visible is recomputed only here.
                if ( value > 0 )
                {
                    SetValue<int>( "Visible", ( value - 20 ) / 20 );
                    SetValue<int>( "Height", value );
                }
            }
        }
        public int Width
        {
            get
            {
                return GetValue<int>( "Width" );
            }
            set
            {
                SetValue<int>( "Width", value );
            }
        }

        public bool HasItems
        {
            get
            {
                if ( Count > 0 )
                {
                    return true;
                }
                return false;
            }
        }

        public bool CanScrollUp
        {
            get
            {
                if ( First > 0 )
                {
                    return true;
                }
                return false;
            }
        }

        public bool CanScrollDown
        {
            get
            {
                // False once the window ends at Count, where ScrollDown won't move.
                if ( First + Visible < Count )
                {
                    return true;
                }
                return false;
            }
        }

        public int Count
        {
            get
            {
                return Items.Count;
            }
        }

        #region IEnumerable Members

        public IEnumerator<ListItem> GetEnumerator ( )
        {
            return Items.GetEnumerator( );
        }

        IEnumerator IEnumerable.GetEnumerator ( )
        {
            return Items.GetEnumerator( );
        }

        #endregion
    }
}
