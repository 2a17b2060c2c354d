/*
 * Describes one column header of a list: its caption, HeaderType, width, and flags for whether it
 * fills leftover space, is hovered or has been drawn. All of these are stored through BaseEntity's
 * GetValue and SetValue under the property's name. The constructors differ only in the width they
 * pass to Init: 60 pixels by default, a given width, or 0 with Max set so that
 * HeaderCollection.Resize computes the width. Bounds is filled in by HeaderCollection.Rebound, and
 * ShowResize and the collection's hit tests read it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AudioPlayer.Entity;

namespace AudioPlayer.GUI.List
{
    class Header : BaseEntity
    {
        public Header ( string text, HeaderType type )
        {
            Init( text, type, 60, false );
        }
        public Header ( string text, HeaderType type, int width )
        {
            Init( text, type, width, false );
        }
        public Header ( string text, HeaderType type, bool max )
        {
            Init( text, type, 0, max );
        }

        /// <summary>
        /// Shared by all three constructors. Visible, Hover, Drawed, Bounds and Maximum are not set
        /// here, so they keep whatever they hold before any assignment.
        /// </summary>
        private void Init ( string text, HeaderType type, int width, bool max )
        {
            Text = text;
            Width = width;
            Max = max;
            Type = type;
        }

        public bool ShowResize ( Point p )
        {
            // The resize grip is the 2-pixel strip at the right edge of Bounds: with X 100 and
            // Width 60 it covers X 158 and 159 over the full height, because Rectangle.Contains
            // excludes the right edge itself.
            Rectangle resize = new Rectangle(Bounds.X + Bounds.Width - 2, Bounds.Y, 2, Bounds.Height);
            if ( resize.Contains( p ) )
            {
                return true;
            }
            return false;
        }

        public override string ToString ( )
        {
            return Text;
        }

        public string Text
        {
            get
            {
                return GetValue<string>( "Text" );
            }
            set
            {
                SetValue<string>( "Text", value );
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
        public bool Visible
        {
            get
            {
                return GetValue<bool>( "Visible" );
            }
            set
            {
                SetValue<bool>( "Visible", value );
            }
        }
        public bool Max
        {
            get
            {
                return GetValue<bool>( "Max" );
            }
            set
            {
                SetValue<bool>( "Max", value );
            }
        }
        public Rectangle Bounds
        {
            get
            {
                return GetValue<Rectangle>( "Bounds" );
            }
            set
            {
                SetValue<Rectangle>( "Bounds", value );
            }
        }
        public HeaderType Type
        {
            get
            {
                return GetValue<HeaderType>( "Type" );
            }
            set
            {
                SetValue<HeaderType>( "Type", value );
            }
        }

        /// <summary>
        /// This value only grows: the setter ignores any value not above the current one, so
        /// setting 40 after 50 keeps 50. HeaderCollection.Minimum adds these values up across all
        /// headers.
        /// </summary>
        public int Maximum
        {
            get
            {
                return GetValue<int>( "Maximum" );
            }
            set
            {
                if ( value > Maximum )
                {
                    SetValue<int>( "Maximum", value );
                }
            }
        }

        public bool Hover
        {
            get
            {
                return GetValue<bool>( "Hover" );
            }
            set
            {
                SetValue<bool>( "Hover", value );
            }
        }
        public bool Drawed
        {
            get
            {
                return GetValue<bool>( "Drawed" );
            }
            set
            {
                SetValue<bool>( "Drawed", value );
            }
        }
    }
}
