using System;

namespace AudioPlayer.Plugin
{
    /// <summary>
    /// Every class that the plugin folder search registers implements this.
    /// </summary>
    public interface IPlugin : IDisposable
    {
    }

    /// <summary>
    /// A registered plugin as handed to other plugins.
    /// </summary>
    public interface IPluginBase
    {
        IPlugin Plugin { get; }
    }

    public interface IPluginBase<TPlugin> : IPluginBase
    {
    }

    /// <summary>
    /// A plugin that implements this gets its host from the loader once it is created.
    /// </summary>
    public interface IPluginHost
    {
        IHost Host { get; set; }
    }

    public interface IHost
    {
        Storage.ISong CreateSong();
        Storage.IPlaylist CreatePlaylist();
    }

    public interface IPlayControl : IPlugin
    {
        Storage.IPlaylist Playlist { get; set; }
        event Action<Storage.ISong> Changed;
        void Play();
        void Play(Storage.ISong item);
        void Next();
        void Prev();
        void Stop();
        void Pause();
    }

    public interface IWatcher : IPlugin
    {
        event EventHandler Update;
        void Scan(string dir, string[] formats);
        System.Collections.Generic.IList<string> GetFiles();
    }
}
