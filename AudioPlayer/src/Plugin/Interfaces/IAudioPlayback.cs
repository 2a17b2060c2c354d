/*
 * Declares the playback plugin contract: load a URL, play, stop.
 */
namespace AudioPlayer.Plugin.Playback
{
    public interface IAudioPlayback : IPlugin
    {
        void Load(string url);
        void Play();
        void Stop();
    }
}
