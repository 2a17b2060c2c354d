/*
 * Records one plugin: its type, the instance once loaded, an auto-load flag and load and fail
 * counters. Load is delegated to Config.Plugins; Unload disposes the instance and clears it, and
 * Loaded just checks for an instance. PluginBase<TPlugin> is a typed view that forwards its
 * members to a wrapped PluginBase, so both views share one state.
 */
using System;

namespace AudioPlayer.Plugin
{
    class PluginBase : IPluginBase
    {
        Type _type;
        IPlugin _plugin;
        bool _autoLoad;

        int _totalLoad;
        int _totalFail;
        
        public PluginBase(Type type)
        {
            _type = type;            
        }

        public PluginBase(IPlugin plugin)
        {
            _plugin = plugin;
            // A null plugin throws NullReferenceException here from GetType.
            _type = plugin.GetType();
        }

        public void Load()
        {
            Config.Plugins.Load(this);
        }

        public void Unload()
        {
            if (Loaded)
            {
                _plugin.Dispose();
                _plugin = null;
            }
        }

        /// <summary>
        /// Guid is derived from this type and is the key in PluginHash, so changing the type after
        /// the entry is added leaves the entry under the old key.
        /// </summary>
        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public Guid Guid
        {
            get
            {
                // Type.GUID takes a GuidAttribute on the type when present; with no type,
                // Guid.Empty is returned.
                if (_type != null)
                    return _type.GUID;

                return Guid.Empty;
            }
        }

        public IPlugin Plugin
        {
            get { return _plugin; }
            set { _plugin = value; }
        }

        public bool Loaded
        {
            get
            {
                if (_plugin != null)
                    return true;

                return false;
            }
        }

        public bool AutoLoad
        {
            get { return _autoLoad; }
            set { _autoLoad = value; }
        }

        public int TotalLoad
        {
            get { return _totalLoad; }
            set { _totalLoad = value; }
        }

        public int TotalFail
        {
            get { return _totalFail; }
            set { _totalFail = value; }
        }
    }

    class PluginBase<TPlugin> : IPluginBase<TPlugin>
    {
        PluginBase _base;

        public PluginBase(Type type)
        {
            _base = new PluginBase(type);
        }

        public PluginBase(IPlugin plugin)
        {
            _base = new PluginBase(plugin);
        }

        public PluginBase(PluginBase basePlugin)
        {
            _base = basePlugin;
        }

        public void Load()
        {
            _base.Load();
        }

        public void Unload()
        {
            _base.Unload();
        }

        public bool Loaded
        {
            get { return _base.Loaded; }
        }

        public TPlugin Plugin
        {
            // Casts the shared instance; an instance that isn't a TPlugin throws
            // InvalidCastException.
            get { return (TPlugin)_base.Plugin; }
            set { _base.Plugin = (IPlugin)value; }
        }

        IPlugin IPluginBase.Plugin
        {
            get { return _base.Plugin; }
        }

        public int TotalLoad
        {
            get { return _base.TotalLoad; }
            set { _base.TotalLoad = value; }
        }

        public int TotalFail
        {
            get { return _base.TotalFail; }
            set { _base.TotalFail = value; }
        }

        public bool AutoLoad
        {
            get { return _base.AutoLoad; }
            set { _base.AutoLoad = value; }
        }

        public static explicit operator PluginBase(PluginBase<TPlugin> plugin)
        {
            return plugin._base;
        }

        /// <summary>
        /// Wraps rather than copies: the new view writes through to the same PluginBase, which is
        /// how PluginHash returns its entries as typed results.
        /// </summary>
        public static implicit operator PluginBase<TPlugin>(PluginBase plugin)
        {
            return new PluginBase<TPlugin>(plugin);
        }
    }
}
