/*
 * Built-in play control: it keeps the playlist that Library hands it, plus the current and the
 * previous song, and drives the playback plugin from Config.Plugins. Play with no song and Next
 * both pick a random entry. Play with a song loads its file, starts it, records it as active and
 * raises Changed. Failures in the playback plugin are swallowed, so a failed call leaves the
 * current song unchanged.
 */
using System;
using System.Runtime.InteropServices;

using _ISong = AudioPlayer.Plugin.Storage.ISong;
using _IPlaylist = AudioPlayer.Plugin.Storage.IPlaylist;
using AudioPlayer.Plugin.Playback;

namespace AudioPlayer.Plugin
{
    /// <summary>
    /// PluginBase.Guid reads Type.GUID, which returns this attribute's value, so this GUID keys the
    /// plugin in PluginHash.
    /// </summary>
    [Guid("3e5bacc2-a561-4127-9f14-9e9bf4f87a48")]
    class PlayControl : IPlayControl
    {
        _IPlaylist _playlist;
        _ISong _previousSong;
        _ISong _activeSong;
        IHost _host;        

        public PlayControl()
        {
            
        }

        private void InitHost()
        {
        }

        private void Host_PluginLoad(PluginBase obj)
        {
            CheckStorage();
        }

        private void CheckStorage()
        {
            
        }

        public _IPlaylist Playlist
        {
            get { return _playlist; }
            set { _playlist = value; }
        }

        public _ISong Active
        {
            get { return _activeSong; }
            set { _activeSong = value; }
        }

        public event Action<_ISong> Changed;
        /// <summary>
        /// Raises Changed only when a song is active.
        /// </summary>
        protected void OnChanged()
        {
            if (Changed != null && Active != null)
                OnChanged(Active);
        }
        protected void OnChanged(_ISong newSong)
        {
            if (Changed != null)
                Changed(newSong);
        }

        public void Play()
        {
            Next();
        }

        public void Play(_ISong item)
        {
            if (Config.Plugins.HasPlayback)
            {
                try
                {
                    Config.Plugins.PlaybackAudio.Load(item.Filename);
                    Config.Plugins.PlaybackAudio.Play();

                    // Reached only after Load and Play succeed. Example: play A then B, and
                    // previous is A. Prev plays A and makes B the previous, so repeated Prev
                    // alternates between two songs.
                    _previousSong = Active;
                    Active = item;

                    OnChanged();
                }
                catch { }
            }
        }

        /// <summary>
        /// Plays the address directly, without touching Active or raising Changed.
        /// </summary>
        public void Play(string url)
        {
            if (Config.Plugins.HasPlayback)
            {
                try
                {
                    Config.Plugins.PlaybackAudio.Load(url);
                    Config.Plugins.PlaybackAudio.Play();
                }
                catch { }
            }
        }

        public void Next()
        {
            if (_playlist != null)
            {
                if (_playlist.Count > 0)
                {
                    // Example: with 5 songs, Next(0, 5) yields an index from 0 to 4, and the same
                    // song can come up twice in a row.
                    Random r = new Random();

                    _ISong item = _playlist[r.Next(0, _playlist.Count)];
                    if ( item != null )
                    {
                        Play(item);
                    }                   
                }
            }
        }

        

        /// <summary>
        /// Plays the song that Play(song) recorded as the one before; with none, Play swallows the
        /// failure and nothing plays.
        /// </summary>
        public void Prev()
        {
            Play(_previousSong);
        }

        /// <summary>
        /// Errors from the playback plugin are swallowed.
        /// </summary>
        public void Stop()
        {
            if (Config.Plugins.HasPlayback)
            {
                try
                {
                    Config.Plugins.PlaybackAudio.Stop();
                }
                catch { }
            }
        }

        public void Pause()
        {
            if (Config.Plugins.HasPlayback)
            {
                try
                {
                    Config.Plugins.PlaybackAudio.Stop();
                }
                catch { }
            }
        }

        public void Dispose()
        {

        }

        public IHost Host
        {
            get { return _host; }
            set
            {
                _host = value;
                InitHost();
            }
        }
    }
}
