/*
 * Keeps the shared plugin loader, song library and image set in static fields, each created on
 * first read. Init builds a fresh loader and registers the built-in watcher and play control
 * before searching the Plugin folder beside the executable. It then reads the plugin config, loads
 * defaults and sets up the default theme.
 */
using System.Windows.Forms;

using AudioPlayer.Database;

using AudioPlayer.Plugin;
using AudioPlayer.GUI.Theme;

namespace AudioPlayer
{
    static class Config
    {
        static Library _library;
        static Images _images;

        static PluginLoader _pluginContainer;

        public static void Init()
        {
            // Replaces any loader that the Plugins getter had already created, so references taken
            // before Init point at the old one.
            _pluginContainer = new PluginLoader();

            _pluginContainer.Plugins.Add(new PluginBase(new DefaultWatcher()));
            _pluginContainer.Plugins.Add(new PluginBase(new PlayControl()));
            
            _pluginContainer.Search(Application.StartupPath + @"\Plugin\");
            _pluginContainer.ReadConfig();
            _pluginContainer.LoadDefault();

            ThemeManager.CreateDefault();
        }

        public static Library Library
        {
            get
            {
                if (_library == null)
                {
                    // The Library constructor reads Config.Plugins, so this should first run after
                    // Init.
                    _library = new Library();
                }
                return _library;
            }
            set
            {
                _library = value;
            }
        }

        public static Images Images
        {
            get
            {
                if (_images == null)
                {
                    _images = new Images();
                }
                return _images;
            }
        }

        public static PluginLoader Plugins
        {
            get
            {
                if (_pluginContainer == null)
                {
                    _pluginContainer = new PluginLoader();
                }
                return _pluginContainer;
            }
        }
    }
}
