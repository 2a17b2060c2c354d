/*
 * Finds plugin classes in DLL files, keeps them in a PluginHash keyed by Guid, and creates their
 * instances only when asked. Search hands each DLL to Load(FileInfo), which wraps every class
 * implementing IPlugin in a PluginBase without instantiating it. Load(PluginBase) later creates
 * the instance through Activate and updates the load and fail counters. ReadConfig copies the
 * saved AutoLoad flag and counters onto plugins already in the registry, so it only has an effect
 * after Search. LoadDefault fills one slot per service interface, and the service properties load
 * that slot's plugin on first access.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;

using AudioPlayer.Plugin.Playback;
using AudioPlayer.Plugin.Storage;
using AudioPlayer.Plugin.Tags;

namespace AudioPlayer.Plugin
{
    internal class PluginLoader
    {
        #region Values

        /// <summary>
        /// Registry of discovered plugins, looked up by Guid in ReadXmlDocument and filled by
        /// Load(FileInfo).
        /// </summary>
        private PluginHash _plugins;

        /// <summary>
        /// Default plugin per service interface, assigned only by LoadDefault; until then every
        /// service property returns null.
        /// </summary>
        private PluginBase <ITagProvider> _tagProvider;
        private PluginBase <IAudioPlayback> _playbackAudio;
        private PluginBase <IWatcher> _watcher;
        private PluginBase <IStorage> _storage;
        private PluginBase <IPlayControl> _playControl;

        #endregion
        #region Contructor

        public PluginLoader()
        {
            _plugins = new PluginHash();
        }

        #endregion
        #region Events

        public event Action<PluginBase> PluginFound;

        #endregion
        #region Functions

        /// <summary>
        /// Expects the declaration as ChildNodes[0] and the root as ChildNodes[1], which is the
        /// layout SaveConfig writes. A node without a Guid attribute or with a malformed Guid
        /// throws, and the catch skips just that entry. Guids not in the registry are ignored.
        /// </summary>
        private void ReadXmlDocument(XmlDocument doc)
        {
            // Is there anything inside the document
            if (doc.ChildNodes.Count > 1)
            {
                foreach (XmlNode node in doc.ChildNodes[1].ChildNodes)
                {
                    try
                    {
                        if (node != null)
                        {
                            XmlNode nAutoLoad = node.Attributes["AutoLoad"];
                            XmlNode nLoaded = node.Attributes["Loaded"];
                            XmlNode nFailed = node.Attributes["Fail"];

                            string strAutoLoad = nAutoLoad != null ? nAutoLoad.Value : null;
                            string strLoaded = nLoaded != null ? nLoaded.Value : null;
                            string strFailed = nFailed != null ? nFailed.Value : null;

                            Guid guid = new Guid(node.Attributes["Guid"].Value);

                            if (_plugins.Contains(guid))
                            {
                                PluginBase plugin = _plugins[guid];

                                if (plugin != null)
                                {
                                    // SaveConfig writes bool.ToString(), which gives "True", so
                                    // the lower-case comparison is needed for saved files to read
                                    // back as true.
                                    plugin.AutoLoad = (!String.IsNullOrEmpty(strAutoLoad) && strAutoLoad.ToLower() == "true");
                                    
                                    int loaded = 0;
                                    int failed = 0;
                                    
                                    // TryParse sets the out value to 0 when it fails, so a missing
                                    // or non-numeric attribute resets that counter to 0.
                                    Int32.TryParse(strLoaded, out loaded);
                                    Int32.TryParse(strFailed, out failed);
                                    
                                    plugin.TotalFail = failed;
                                    plugin.TotalLoad = loaded;
                                }
                            }
                        }
                    }
                    catch
                    {
                       
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new IPlugin instance, or null on any failure. GetInterfaceMap throws when the
        /// type does not implement IPlugin, and an abstract class or one without a parameterless
        /// constructor makes CreateInstance throw. The catch turns each of these into null.
        /// </summary>
        private object Activate(Type type)
        {
            string cd = Directory.GetCurrentDirectory();

            try
            {
                if (type.IsClass)
                {
                    InterfaceMapping mapping = type.GetInterfaceMap(typeof(IPlugin));
                    
                    if (mapping.InterfaceType == typeof(IPlugin))
                    {
                        // The working directory is switched for the constructor call, so a
                        // relative path used inside a plugin constructor resolves against the
                        // Plugin folder.
                        Directory.SetCurrentDirectory(cd + @"\Plugin\");

                        object val = Activator.CreateInstance(type);

                        if (val is IPlugin)
                        {
                            return val;
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                // Runs after both the return inside try and the catch, so the caller's working
                // directory is always restored.
                Directory.SetCurrentDirectory(cd);
            }

            return null;
        }

        /// <summary>
        /// Only plugins implementing IPluginHost get a PluginHost, and each is bound to that
        /// plugin's own PluginBase.
        /// </summary>
        private void Host(PluginBase plugin)
        {
            if (plugin != null && plugin.Plugin != null)
            {
                if (plugin.Plugin is IPluginHost)
                {
                    IPluginHost host = (IPluginHost)plugin.Plugin;
                    host.Host = new PluginHost(plugin);
                }
            }           
        }

        /// <summary>
        /// Raises PluginFound only when a plugin is given and at least one handler is attached.
        /// </summary>
        protected void OnPluginFound(PluginBase plugin)
        {
            if (plugin != null && this.PluginFound != null)
            {
                this.PluginFound(plugin);
            }
        }

        /// <summary>
        /// Scans only the top level of the folder for *.dll. A missing folder does nothing.
        /// </summary>
        public void Search(string searchPath)
        {
            DirectoryInfo info = new DirectoryInfo(searchPath);

            if (info.Exists)
            {
                FileInfo[] onlyDlls = info.GetFiles("*.dll");

                foreach (FileInfo dll in onlyDlls)
                {
                    this.Load(dll);
                }
            }
        }

        /// <summary>
        /// Any exception here is swallowed and the file is skipped, for example a DLL that is not a
        /// .NET assembly or a failure in GetTypes.
        /// </summary>
        public void Load(FileInfo file)
        {
            string cd = Directory.GetCurrentDirectory();

            try
            {
                Directory.SetCurrentDirectory(cd + @"\Plugin\");
                Assembly assembly = Assembly.LoadFile(file.FullName);

                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsClass)
                    {
                        // Looks up IPlugin by full name, so classes that get it through a base
                        // type or another interface also match. Abstract classes pass this check
                        // too and only fail later in Activate.
                        Type plugin = type.GetInterface(typeof(IPlugin).FullName);
                    
                        if (plugin != null)
                        {
                            // Stores just the Type. No instance exists until Load(PluginBase) is
                            // called.
                            _plugins.Add(new PluginBase(type));
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                Directory.SetCurrentDirectory(cd);
            }
        }

        /// <summary>
        /// The argument must not be null. An already loaded plugin is left alone. Example: a type
        /// without a parameterless constructor makes Activate return null, so TotalFail goes from 0
        /// to 1 and Plugin stays unset.
        /// </summary>
        public void Load(PluginBase plugin)
        {
            if (!plugin.Loaded)
            {
                object obj = Activate(plugin.Type);

                if (obj != null && obj is IPlugin)
                {
                    plugin.Plugin = (IPlugin) obj;
                    plugin.TotalLoad++;
                    
                    Host(plugin);
                }
                else
                {
                    plugin.TotalFail++;
                }
            }
        }

        /// <summary>
        /// Must follow Search, or every slot stays empty. The slots are picked from the registry
        /// before LoadAll runs.
        /// </summary>
        public void LoadDefault()
        {
            _playbackAudio = _plugins.FindOne<IAudioPlayback>();
            _storage = _plugins.FindOne<IStorage>();
            _watcher = _plugins.FindOne<IWatcher>();
            _tagProvider = _plugins.FindOne<ITagProvider>();
            _playControl = _plugins.FindOne<IPlayControl>();

            _plugins.LoadAll();
        }

        /// <summary>
        /// Builds an absolute path from the working directory at call time.
        /// </summary>
        public void ReadConfig()
        {
            ReadConfig(Directory.GetCurrentDirectory() + @"\Plugin\Plugin.xml");
        }

        /// <summary>
        /// A missing file is ignored. A parse error is caught before ReadXmlDocument runs, so the
        /// current flags and counters stay as they are.
        /// </summary>
        public void ReadConfig(string filename)
        {
            if (File.Exists(filename))
            {
                XmlDocument doc = new XmlDocument();
                
                try
                {
                    doc.Load(filename);

                    if (doc != null)
                    {
                        this.ReadXmlDocument(doc);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Relative path, so it resolves against the working directory at save time. If the Plugin
        /// folder is absent, doc.Save throws, and nothing here catches it.
        /// </summary>
        public void SaveConfig()
        {
            this.SaveConfig(@"Plugin\Plugin.xml");
        }
        
        public void SaveConfig(string filename)
        {
            XmlDocument doc = new XmlDocument();
            
            // The declaration is appended before the root so the root lands at ChildNodes[1],
            // where ReadXmlDocument looks for it.
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "no");
            doc.AppendChild(xmldecl);

            XmlElement root = doc.CreateElement("Plugins");
            // Entries come from Config.Plugins.Plugins, not from this instance's _plugins field.
            PluginBase[] plugins = Config.Plugins.Plugins.ToArray();
           
            // With no plugins, an empty Plugins root is still written.
            if (plugins != null && plugins.Length > 0)
            {
                foreach (PluginBase plugin in plugins)
                {
                    if (plugin != null)
                    {
                        XmlElement child = doc.CreateElement("Plugin");
    
                        // Set attributes
                        XmlAttribute guid = doc.CreateAttribute("Guid");
                        guid.Value = plugin.Guid.ToString();
                        child.Attributes.Append(guid);
                    
                        XmlAttribute auto = doc.CreateAttribute("AutoLoad");
                        auto.Value = plugin.AutoLoad.ToString();
                        child.Attributes.Append(auto);
                    
                        XmlAttribute loaded = doc.CreateAttribute("Loaded");
                        loaded.Value = plugin.TotalLoad.ToString();
                        child.Attributes.Append(loaded);

                        XmlAttribute failed = doc.CreateAttribute("Fail");
                        failed.Value = plugin.TotalFail.ToString();
                        child.Attributes.Append(failed);
                    
                        root.AppendChild(child);
                    }
                }
            }

            doc.AppendChild(root);
            doc.Save(filename);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Replacing the registry does not reset the default slots. They keep their old PluginBase
        /// objects until LoadDefault runs again.
        /// </summary>
        public PluginHash Plugins
        {
            get { return _plugins; }
            set { _plugins = value; }
        }

        /// <summary>
        /// The first access triggers Load on the chosen PluginBase. The result can still be null if
        /// no default was found or if loading failed.
        /// </summary>
        public IAudioPlayback PlaybackAudio
        {
            get 
            {
                if (_playbackAudio != null)
                {
                    if (!_playbackAudio.Loaded)
                    {
                        // Enable load
                        _playbackAudio.Load();
                    }

                    return _playbackAudio.Plugin;
                }
                return null;
            }
        }

        public ITagProvider TagProvider
        {
            get
            {
                if (_tagProvider != null)
                {
                    if (!_tagProvider.Loaded)
                    {
                        // Enable load
                        _tagProvider.Load();
                    }

                    return _tagProvider.Plugin;
                }
                return null;
            }
        }

        public IWatcher Watcher
        {
            get
            {
                if (_watcher != null)
                {
                    if (!_watcher.Loaded)
                    {
                        // Enable load
                        _watcher.Load();
                    }

                    return _watcher.Plugin;
                }
                return null;
            }
        }

        public IStorage Storage
        {
            get
            {
                if (_storage != null)
                {
                    if (!_storage.Loaded)
                    {
                        // Enable load
                        _storage.Load();
                    }
                    return _storage.Plugin;
                }
                return null;
            }
        }

        public IPlayControl PlayControl
        {
            get
            {
                if (_playControl != null)
                {
                    if (!_playControl.Loaded)
                    {
                        // Enable load
                        _playControl.Load();
                    }
                    return _playControl.Plugin;
                }
                return null;
            }
        }

        /// <summary>
        /// Each Has* check goes through the matching getter, so checking availability also loads
        /// the plugin.
        /// </summary>
        public bool HasStorage 
        {
            get { return (this.Storage == null) ? false : true;  }
        }

        public bool HasPlayback
        {
            get { return (PlaybackAudio == null) ? false : true;  }
        }

        public bool HasTagProvider
        {
            get { return (TagProvider == null) ? false : true; }
        }

        public bool HasPlayControl
        {
            get { return (PlayControl == null) ? false : true; }
        }
        #endregion

    }
}
