/*
 * Exposes the application's bundled bitmaps through one object, reached from Config.Images: three
 * star images and a set of player images. Each getter returns the matching entry of the project
 * resources.
 */
using _Img = System.Drawing.Bitmap;
using _Res = AudioPlayer.Properties.Resources;

namespace AudioPlayer
{
    class Images
    {
        /// <summary>
        /// _Img is System.Drawing.Bitmap and _Res the generated Resources class, so these getters
        /// have the same type as the Player ones below.
        /// </summary>
        public _Img StarFull
        {
            get
            {
                return _Res.starFull;
            }
        }

        public _Img StarHalf
        {
            get
            {
                return _Res.starHalf;
            }
        }

        public _Img StarBlank
        {
            get
            {
                return _Res.starBlank;
            }
        }

        /// <summary>
        /// Nothing is cached here; every read goes back to the resources class.
        /// </summary>
        public System.Drawing.Bitmap PlayerStart
        {
            get
            {
                return _Res.PlayerStart;
            }
        }

        public System.Drawing.Bitmap PlayerStop
        {
            get
            {
                return _Res.PlayerStop;
            }
        }

        public System.Drawing.Bitmap PlayerPlay
        {
            get
            {
                return _Res.PlayerPlay;
            }
        }

        public System.Drawing.Bitmap PlayerPause
        {
            get
            {
                return _Res.PlayerPause;
            }
        }

        public System.Drawing.Bitmap PlayerEnd
        {
            get
            {
                return _Res.PlayerEnd;
            }
        }

        public System.Drawing.Bitmap PlayerRec
        {
            get
            {
                return _Res.PlayerRec;
            }
        }

        public System.Drawing.Bitmap PlayerRew
        {
            get
            {
                return _Res.PlayerRew;
            }
        }

        public System.Drawing.Bitmap PlayerFwd
        {
            get
            {
                return _Res.PlayerFwd;
            }
        }        
    }
}
