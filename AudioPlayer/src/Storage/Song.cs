/*
 * A data holder implementing ISong for one track: file name, tag text, numeric tag fields, play
 * counters and pictures, plus a display string and two derived values.
 */
using AudioPlayer.Plugin.Storage;
using AudioPlayer.Plugin.Tags;
using System.Collections.Generic;

namespace AudioPlayer.Storage
{
    public class Song : ISong
    {
        /// <summary>
        /// Stored as a string, not as a System.Guid.
        /// </summary>
        private string _guid;
        private string _filename,
                       _artist,
                       _title,
                       _album,
                       _genre,
                       _comment;

        /// <summary>
        /// All numeric fields stay 0 until set.
        /// </summary>
        private int _year,
                    _rating,
                    _length,
                    _track,
                    _disc,
                    _playAuto,
                    _playUser,
                    _playSkip;

        private bool _empty;
        /// <summary>
        /// Stays null until assigned. No list is created here.
        /// </summary>
        private IList <IPicture> _pictures;


        /// <summary>
        /// Uses "Artist - Title" only when both are non-null, otherwise the file name, which may
        /// itself be null. Example: artist "A" with title null returns the file name.
        /// </summary>
        public override string ToString()
        {
            if (_title != null && _artist != null)
            {
                return _artist + " - " + _title;
            }
            else
            {
                return _filename;
            }
        }

        #region Properties

        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public string Artist
        {
            get { return _artist; }
            set { _artist = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Album
        {
            get { return _album; }
            set { _album = value; }
        }

        public string Genre
        {
            get { return _genre; }
            set { _genre = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public int Track
        {
            get { return _track; }
            set { _track = value; }
        }

        public int Disc
        {
            get { return _disc; }
            set { _disc = value; }
        }

        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        public int Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }

        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        public int PlayAuto
        {
            get { return _playAuto; }
            set { _playAuto = value; }
        }

        public int PlayUser
        {
            get { return _playUser; }
            set { _playUser = value; }
        }

        public int PlaySkip
        {
            get { return _playSkip; }
            set { _playSkip = value; }
        }

        /// <summary>
        /// Skips are not counted. Example: 3 auto plays, 2 user plays and 4 skips give 5.
        /// </summary>
        public int PlayTotal
        {
            get { return _playAuto + _playUser; }
        }

        /// <summary>
        /// Computed from the file name on every read, and throws when the file name is null.
        /// string.GetHashCode is not guaranteed to be stable between runs.
        /// </summary>
        public int Hash
        {
            get { return _filename.GetHashCode(); }
        }

        /// <summary>
        /// A plain flag that is set from outside, not worked out from the other fields.
        /// </summary>
        public bool Empty
        {
            get { return _empty; }
            set { _empty = value; }
        }

        /// <summary>
        /// Returns true whatever the fields hold.
        /// </summary>
        public bool Valid
        {
            get { return true; }
        }

        public IList <IPicture> Pictures
        {
            get { return _pictures; }
            set { _pictures = value; }
        }
        #endregion
    }
}
