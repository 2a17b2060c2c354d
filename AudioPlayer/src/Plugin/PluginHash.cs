/*
 * Registry of plugin records keyed by their GUID. Add keeps the first record for a GUID and
 * ignores later ones. FindOne and FindAll look records up by the interfaces their types implement
 * and return them as typed views, and LoadAll and UnloadAll run over every record. ToArray,
 * FindOne and FindAll hold a lock on the dictionary while they enumerate it.
 */
using System;
using System.Collections.Generic;

namespace AudioPlayer.Plugin
{
    class PluginHash
    {
        Dictionary<Guid, PluginBase> _plugins;

        public PluginHash()
        {
            _plugins = new Dictionary<Guid, PluginBase>();
        }

        private void IsTypeOf(Type type, Type baseType)
        {

        }

        /// <summary>
        /// A second record with the same GUID is skipped without notice, so the first one added
        /// wins.
        /// </summary>
        public void Add(PluginBase plugin)
        {
            if (!Contains(plugin.Guid))
            {
                _plugins.Add(plugin.Guid, plugin);
            }
        }

        /// <summary>
        /// Removes by GUID, so passing another record that shares this GUID removes the stored one
        /// too.
        /// </summary>
        public void Remove(PluginBase plugin)
        {
            _plugins.Remove(plugin.Guid);
        }

        public bool Contains(Guid key)
        {
            if (_plugins.ContainsKey(key))
                return true;

            return false;
        }

        /// <summary>
        /// A failure does not stop the later plugins; the last one is thrown at the end, holding
        /// the original exception.
        /// </summary>
        public void LoadAll()
        {
            Exception failure = null;
            foreach (KeyValuePair<Guid, PluginBase> item in _plugins)
            {
                try
                {
                    item.Value.Load();
                }
                catch (Exception e) { failure = new Exception("Plugin failed to load itself", e); }
            }
            if (failure != null) throw failure;
        }

        /// <summary>
        /// As in LoadAll, every record is tried and the last failure is rethrown, wrapped, at the
        /// end.
        /// </summary>
        public void UnloadAll()
        {
            Exception failure = null;
            foreach (KeyValuePair<Guid, PluginBase> item in _plugins)
            {
                try
                {
                    item.Value.Unload();
                }
                catch (Exception e) { failure = new Exception("Plugin failed to unload itself", e); }
            }
            if (failure != null) throw failure;
        }
             
        /// <summary>
        /// Returns a snapshot, so later Add or Remove calls don't change the returned array.
        /// </summary>
        public PluginBase[] ToArray()
        {
            List<PluginBase> newArray = new List<PluginBase>();

            lock (_plugins)
            {
                foreach (KeyValuePair<Guid, PluginBase> item in _plugins)
                {
                    newArray.Add(item.Value);
                }
            }

            return newArray.ToArray();
        }

        public PluginBase<TPlugin> FindOne<TPlugin>()
        {
            lock (_plugins)
            {
                foreach (KeyValuePair<Guid, PluginBase> item in _plugins)
                {
                    if (item.Value != null)
                    {
                        // GetInterface matches by the TPlugin name, so only interfaces are found.
                        // The first match in dictionary enumeration order is returned through the
                        // implicit conversion, and null is returned when none match.
                        if (item.Value.Type.GetInterface(typeof(TPlugin).FullName) != null)
                        {
                            return item.Value;
                        }
                    }
                }

                return null;
            }            
        }

        public PluginBase<TPlugin>[] FindAll<TPlugin>()
        {
            // Only IPlugin itself or interfaces that extend it are searched; any other TPlugin
            // returns null, not an empty array.
            bool isPlugin = typeof(TPlugin) == typeof(IPlugin);
            bool isPluginInterface = (typeof(TPlugin).GetInterface(typeof(IPlugin).FullName) != null);

            if (isPlugin || isPluginInterface)
            {
                lock (_plugins) 
                {
                    List<PluginBase<TPlugin>> realPlugins = new List<PluginBase<TPlugin>>();

                    foreach (KeyValuePair<Guid, PluginBase> item in _plugins)
                    {
                        if (item.Value != null)
                        {
                            if (item.Value.Type.GetInterface(typeof(TPlugin).FullName) != null)
                            {
                                // Example: if two of three records have types that implement
                                // TPlugin, the result has length 2.
                                realPlugins.Add(item.Value);
                            }
                        }
                    }

                    return realPlugins.ToArray();
                }
            }

            return null;
        }

        public int Count
        {
            get { return _plugins.Count; }
        }

        public PluginBase this[Guid key]
        {
            get
            {
                if (Contains(key))
                    return _plugins[key];

                return null;
            }
            set
            {
                // Sets without checking that the key matches value.Guid, replacing any record at
                // that key.
                _plugins[key] = value;
            }
        }
    }
}
