/*
 * Holds the per-row state of a list entry: the song it shows, its position, its on-screen
 * rectangle, its selection, check, hover and visibility flags, and Prev and Next links to
 * neighbouring items. Fields are only stored and returned, except that setting Index also derives
 * Even. ListCollection assigns Index, Bounds and the links.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AudioPlayer.Plugin.Storage;

namespace AudioPlayer.GUI.List
{
    class ListItem
    {
        private bool _checked;
        private bool _selected;
        private bool _visible;
        private bool _hover;
        private bool _even;

        private int _index;

        private ISong _song;
        private Rectangle _bounds;

        private ListItem _next;
        private ListItem _prev;

        public ListItem ( ISong s )
        {
            Song = s;
        }

        public ISong Song
        {
            get
            {
                return _song;
            }
            set
            {
                _song = value;
            }
        }
        public int Index
        {
            get
            {
                return _index;
            }
            // Even follows the last decimal digit of the index: 12 gives true and 7 gives false. A
            // negative index such as -4 ends in 4 and so also counts as even.
            set
            {
                _index = value;
                string index = _index.ToString( );
                if ( !String.IsNullOrEmpty( index ) )
                {
                    if ( index.EndsWith( "0" ) || index.EndsWith( "2" ) ||
                         index.EndsWith( "4" ) || index.EndsWith( "6" ) || index.EndsWith( "8" ) )
                    {
                        _even = true;
                    }
                    else
                    {
                        _even = false;
                    }
                }
                else
                {
                    _even = true;
                }
            }
        }
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
            }
        }
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
            }
        }
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }
        public bool Hover
        {
            get
            {
                return _hover;
            }
            set
            {
                _hover = value;
            }
        }
        /// <summary>
        /// Read-only; it changes only when Index is set and is false until then.
        /// </summary>
        public bool Even
        {
            get
            {
                return _even;
            }
        }
        /// <summary>
        /// Set by ListCollection.Add, SetSlideDefault and SetSlideSelect; it stays null at the head
        /// of a chain.
        /// </summary>
        public ListItem Prev
        {
            get
            {
                return _prev;
            }
            set
            {
                _prev = value;
            }
        }
        /// <summary>
        /// Set null for each newly added tail by ListCollection.Add and relinked by the two slide
        /// methods.
        /// </summary>
        public ListItem Next
        {
            get
            {
                return _next;
            }
            set
            {
                _next = value;
            }
        }
        /// <summary>
        /// Written by ListCollection.Rebound for rows in the shown window and read by its hit
        /// tests.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                _bounds = value;
            }
        }
    }
}
