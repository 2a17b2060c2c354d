/*
 * Represents a clickable node carrying a caption, an optional pair of bitmaps for its normal and
 * selected look, an editable flag, a rectangle and an arbitrary Tag, all stored through
 * BaseEntity's GetValue and SetValue. The two shorter constructors chain into the four-argument
 * one, defaulting to not editable and no images. Selected and Bounds are left unset by every
 * constructor. Click raises MouseClick through the overridable OnMouseClick, with the node itself
 * as sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using AudioPlayer.Entity;

namespace AudioPlayer.GUI.Music
{
    class MusicNode : BaseEntity
    {
        public MusicNode ( String text )
            : this( text, false ) { }
        public MusicNode ( String text, bool editable )
            : this( text, editable, null, null ) { }
        public MusicNode ( String text, bool editable, Bitmap imageNormal, Bitmap imageSelect )
        {
            Text = text;
            Editable = editable;
            ImageNormal = imageNormal;
            ImageSelect = imageSelect;
        }

        #region Methods

        /// <summary>
        /// The null check skips raising the event when no handler is attached. Subclasses can
        /// override this method to act before, or instead of, raising the event.
        /// </summary>
        protected virtual void OnMouseClick ( MouseEventArgs e )
        {
            if ( MouseClick != null )
            {
                MouseClick( this, e );
            }
        }

        /// <summary>
        /// Lets code outside the node fire its MouseClick event with the given mouse arguments.
        /// </summary>
        public void Click ( MouseEventArgs e )
        {
            OnMouseClick( e );
        }

        #endregion

        #region Properties

        public String Text
        {
            get
            {
                return GetValue<String>( "Text" );
            }
            set
            {
                SetValue<String>( "Text", value );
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

        public Bitmap ImageSelect
        {
            get
            {
                return GetValue<Bitmap>( "ImageSelect" );
            }
            set
            {
                SetValue<Bitmap>( "ImageSelect", value );
            }
        }

        public Bitmap ImageNormal
        {
            get
            {
                return GetValue<Bitmap>( "ImageNormal" );
            }
            set
            {
                SetValue<Bitmap>( "ImageNormal", value );
            }
        }

        public bool Selected
        {
            get
            {
                return GetValue<bool>( "Selected" );
            }
            set
            {
                SetValue<bool>( "Selected", value );
            }
        }

        public bool Editable
        {
            get
            {
                return GetValue<bool>( "Editable" );
            }
            set
            {
                SetValue<bool>( "Editable", value );
            }
        }

        /// <summary>
        /// Holds any object the caller attaches; the node itself never reads it.
        /// </summary>
        public object Tag
        {
            get
            {
                return GetValue<object>( "Tag" );
            }
            set
            {
                SetValue<object>( "Tag", value );
            }
        }

        #endregion

        #region Events

        public event MouseEventHandler MouseClick;
        
        #endregion
    }
}
