/*
 * An in-memory playlist: songs in a list plus name, description, GUID and the loaded, primary and
 * user-defined flags, all stored as plain fields without checks.
 */
using System;
using System.Collections.Generic;

namespace AudioPlayer.Storage
{
    public class Playlist : Plugin.Storage.IPlaylist
    {
        IList<Plugin.Storage.ISong> _list;

        string _name;
        string _description;
        string _guid;

        bool _loaded;
        bool _primary;
        bool _userdefined;

        public Playlist()
        {
            _list = new List<Plugin.Storage.ISong>();
        }

        /// <summary>
        /// Duplicates are allowed; the same song can be added more than once.
        /// </summary>
        public void Add(Plugin.Storage.ISong song)
        {
            _list.Add(song);
        }

        public void Remove(Plugin.Storage.ISong song)
        {
            // Removes only the first matching entry, using the song's Equals, and does nothing
            // when the song is absent.
            _list.Remove(song);
        }

        public bool Exists(Plugin.Storage.ISong song)
        {
            return _list.Contains(song);
        }

        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Starts false, so Library.Activate asks the storage plugin to load a new playlist before
        /// showing it.
        /// </summary>
        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }

        public bool Primary
        {
            get { return _primary; }
            set { _primary = value; }
        }

        public bool UserDefined
        {
            get { return _userdefined; }
            set { _userdefined = value; }
        }

        public Plugin.Storage.ISong this[int index]
        {
            // Indexes outside 0 to Count-1 throw ArgumentOutOfRangeException.
            get { return _list[index]; }
            set { _list[index] = value; }
        }

        public Plugin.Storage.ISong this[string song]
        {
            get { return null; }
            set { }
        }

        public int Count
        {
            get { return _list.Count; }
        }
    }
}
