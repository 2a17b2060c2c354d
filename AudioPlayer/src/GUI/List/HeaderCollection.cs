/*
 * Keeps a list's column headers in order and lays them out side by side in a 20-pixel row. Resize
 * stretches the header marked Max so the row fills MaxWidth, then Rebound gives each header its
 * Bounds from left to right. Both need to run again after widths or MaxWidth change, so that
 * HitInfo and Header.ShowResize see current rectangles. The remaining members reset or scan
 * per-header flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AudioPlayer.GUI.List
{
    class HeaderCollection : List<Header>
    {
        private int _maxWidth;

        /// <summary>
        /// Every Max header is first shrunk to 20, and only the last one found takes the remaining
        /// space. Width is summed after that shrink, so it includes those 20 pixels, which the +20
        /// adds back. With MaxWidth 400 and other columns of 60 and 100, Width is 180 and the Max
        /// header becomes 400 - 180 + 20 = 240, so the row totals 400.
        /// </summary>
        public void Resize ( )
        {
            Header max = null;

            for ( int j = 0; j < this.Count; ++j )
            {
                if ( this [ j ].Max )
                {
                    max = this [ j ];
                    max.Width = 20;
                }
            }
            if ( max != null )
            {
                max.Width = ( MaxWidth - this.Width ) + 20;
            }

            Rebound( );
        }

        public void Rebound ( )
        {
            // Columns abut with no gap: each starts where the previous one ended, all at y 0 with
            // the collection's fixed height.
            int left = 0;
            for ( int j = 0; j < this.Count; ++j )
            {
                this [ j ].Bounds = new Rectangle(left, 0, this [ j ].Width, this.Height);
                left += this [ j ].Width;
            }
        }

        /// <summary>
        /// Returns the first header whose Bounds contain the point, or null; the Bounds are only as
        /// current as the last Rebound.
        /// </summary>
        public Header HitInfo ( Point p )
        {
            for ( int i = 0; i < Count; ++i )
            {
                if ( this [ i ].Bounds.Contains( p ) )
                {
                    return this [ i ];
                }
            }
            return null;
        }

        public void UnHover ( )
        {
            for ( int i = 0; i < Count; ++i )
            {
                this [ i ].Hover = false;
            }
        }

        public void UnDrawed ( )
        {
            for ( int i = 0; i < Count; ++i )
            {
                this [ i ].Drawed = false;
            }
        }

        public int Width
        {
            get
            {
                int width = 0;
                for ( int i = 0; i < Count; ++i )
                {
                    width += this [ i ].Width;
                }
                return width;
            }
        }
        public int MaxWidth
        {
            get
            {
                return _maxWidth;
            }
            set
            {
                _maxWidth = value;
            }
        }

        /// <summary>
        /// Sums each header's Maximum, the largest value ever assigned to it.
        /// </summary>
        public int Minimum
        {
            get
            {
                int width = 0;
                for ( int i = 0; i < Count; ++i )
                {
                    width += this [ i ].Maximum;
                }
                return width;
            }
        }

        public int Height
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// Returns the first header with its Hover flag set, or null; UnHover clears every flag.
        /// </summary>
        public Header Hover
        {
            get
            {
                for ( int i = 0; i < Count; ++i )
                {
                    if ( this [ i ].Hover )
                    {
                        return this [ i ];
                    }
                }
                return null;
            }
        }
    }
}
