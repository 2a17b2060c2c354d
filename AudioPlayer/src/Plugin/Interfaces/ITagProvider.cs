namespace AudioPlayer.Plugin.Tags
{
    public interface ITagProvider : IPlugin
    {
        /// <summary>
        /// File patterns, such as "*.mp3", that Read can handle.
        /// </summary>
        string[] Formats { get; }

        /// <summary>
        /// Returns null when the file cannot be read.
        /// </summary>
        Storage.ISong Read(string file);
    }
}
