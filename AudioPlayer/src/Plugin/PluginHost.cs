/*
 * Gives a hosted plugin its view of the application: its own record, the other plugins, factories
 * for songs and playlists, and user settings tied to the plugin's GUID.
 */
using System;

using AudioPlayer.Plugin.Storage;

using _IUserSettings = AudioPlayer.Plugin.Storage.IUserSettings;

namespace AudioPlayer.Plugin
{
    class PluginHost : IHost
    {
        PluginBase _host;
        _IUserSettings _settings;

        public PluginHost()
        {   
        }
        
        /// <summary>
        /// Settings are created here and again whenever Host changes, always from the hosted
        /// plugin's GUID.
        /// </summary>
        public PluginHost(PluginBase hostedPlugin)
        {
            _host = hostedPlugin;

            _settings = new AudioPlayer.Storage.UserSettings(hostedPlugin.Guid);
        }

        public IPluginBase<TPlugin>[] Find<TPlugin>()
        {
            // The class array converts to the interface array by array covariance; a null result
            // from FindAll passes through.
            return Config.Plugins.Plugins.FindAll<TPlugin>();
        }

        public ISong CreateSong()
        {
            AudioPlayer.Storage.Song newSong = new AudioPlayer.Storage.Song();
            // Each new song gets a fresh GUID in string form.
            newSong.Guid = Guid.NewGuid().ToString();

            return newSong;
        }

        public IPlaylist CreatePlaylist()
        {
            // New playlists are user defined and not primary, with no GUID and Loaded false.
            AudioPlayer.Storage.Playlist newPlaylist = new AudioPlayer.Storage.Playlist();
            newPlaylist.UserDefined = true;
            newPlaylist.Primary = false;

            return newPlaylist;
        }

        public IPluginBase Self
        {
            get { return _host; }
        }

        public PluginBase Host
        {
            get { return _host; }
            // Assigning the same record keeps the settings. Null is accepted only while no host is
            // set; otherwise value.Guid throws.
            set
            {
                if (_host != value)
                {
                    _host = value;
                    _settings = new AudioPlayer.Storage.UserSettings(value.Guid);
                }
            }
        }

        public IPluginBase[] Plugins
        {
            get { return Config.Plugins.Plugins.ToArray();  }
        }

        public _IUserSettings Settings
        {
            get { return _settings; }
        }
    }       
}
