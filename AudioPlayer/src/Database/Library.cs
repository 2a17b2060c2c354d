/*
 * Keeps the song collection and the active playlist on top of the storage, tag-reading, watcher
 * and play-control plugins reached through Config.Plugins. The constructor reads storage and makes
 * the whole collection active. Scan reads single files through the tag provider and hands
 * directories to the watcher, whose Update handler stores what it found. Setting Active also
 * passes the playlist to the play control, and changes end by raising Update.
 */
using System;
using System.Collections.Generic;
using System.IO;

using _ISong = AudioPlayer.Plugin.Storage.ISong;
using _IPlaylist = AudioPlayer.Plugin.Storage.IPlaylist;

namespace AudioPlayer.Database
{
    public class Library
    {
        _IPlaylist _active;

        public Library()
        {
            InitLibrary();
        }

        private void InitLibrary()
        {
            // Without a storage plugin nothing is read, Active stays null and no storage handler
            // is attached.
            if (Config.Plugins.HasStorage)
            {
                Config.Plugins.Storage.Read();
                // Read replaces the collection, so Active is taken after it.
                Active = Collection;

                Config.Plugins.Storage.OnUpdate += new EventHandler(Storage_Update);
            }
        }

        /// <summary>
        /// Watcher_Update removes this subscription after handling, so the handler is not left
        /// attached between scans.
        /// </summary>
        private void ScanDir(string dir)
        {
            if (Config.Plugins.Watcher != null)
            {
                Config.Plugins.Watcher.Update += new EventHandler(Watcher_Update);
                Config.Plugins.Watcher.Scan(dir, Config.Plugins.TagProvider.Formats);
            }
        }

        private void Scan(string file, bool raiseUpdate)
        {
            if (Directory.Exists(file))
            {
                ScanDir(file);
            }
            else if (File.Exists(file))
            {
                if (Config.Plugins.TagProvider != null)
                {
                    _ISong song = Config.Plugins.TagProvider.Read(file);
                    // Songs the tag provider can't read or marks invalid are dropped without
                    // raising Update.
                    if (song != null && song.Valid)
                    {
                        Collection.Add(song);
                        // This is a reference check: when the collection itself is active, adding
                        // the song again would list it twice.
                        if (Active != Collection)
                        {
                            Active.Add(song);
                        }

                        if (raiseUpdate)
                            OnUpdate();
                    }
                }
            }
        }

        public void Scan(string file)
        {
            Scan(file, true);
        }

        /// <summary>
        /// Files are scanned without per-file events, then Update is raised once for the batch;
        /// directories in it report through the watcher separately.
        /// </summary>
        public void Scan(string[] files)
        {
            foreach (string file in files)
            {
                Scan(file, false);
            }
            OnUpdate();            
        }       

        public void Scan(IList<string> files)
        {
            foreach (string file in files)
            {
                Scan(file, false);
            }
            OnUpdate();              
        }

        /// <summary>
        /// A null playlist is allowed and clears Active. An unloaded one is first filled by the
        /// storage plugin, for example a new Playlist, whose Loaded starts false.
        /// </summary>
        public void Activate(_IPlaylist pl)
        {
            if (pl != null)
            {
                if (!pl.Loaded)
                {
                    Config.Plugins.Storage.Load(pl);
                }
            }

            Active = pl;
        }

        public _IPlaylist Collection
        {
            get { return Config.Plugins.Storage.Library; }
        }

        public _IPlaylist Active
        {
            get { return _active; }
            set
            {
                _active = value;
                // The play control picks its songs from the playlist that is shown.
                if (Config.Plugins.HasPlayControl)
                    Config.Plugins.PlayControl.Playlist = value;
                OnUpdate();
            }
        }

        /// <summary>
        /// The setter stores nothing; assigning only raises PlaylistChanged.
        /// </summary>
        public IList<_IPlaylist> Playlists
        {
            get { return Config.Plugins.Storage.Playlists; }
            set { OnPlaylistChanged(); }
        }

        public event EventHandler Update;
        

        public event EventHandler PlaylistChanged;        
        

        protected virtual void OnUpdate()
        {
            if (Update != null)
                Update(this, EventArgs.Empty);
        }

        protected virtual void OnPlaylistChanged()
        {
            if (PlaylistChanged != null)
                PlaylistChanged(this, EventArgs.Empty);
        }

        private void Watcher_Update(object sender, EventArgs e)
        {
            // Each found file is read and stored with Storage.Put into the collection, and into
            // Active too when that is another playlist.
            IList<string> files = Config.Plugins.Watcher.GetFiles();
            foreach (string item in files)
            {
                _ISong song = Config.Plugins.TagProvider.Read(item);
                if (song != null && Config.Plugins.HasStorage)
                {
                    Config.Plugins.Storage.Put(Collection, song);
                    if (Collection != Active)
                    {
                        Config.Plugins.Storage.Put(Active, song);
                    }
                }                
            }

            // A new delegate for the same method on the same target compares equal, so this
            // removes the subscription made in ScanDir.
            Config.Plugins.Watcher.Update -= new EventHandler(Watcher_Update);
            OnUpdate();
        }

        private void Storage_Update(object sender, EventArgs e)
        {
        }
    }
}
