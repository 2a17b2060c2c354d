using System;
using System.IO;
using System.Runtime.InteropServices;
using AudioPlayer.Plugin;
using AudioPlayer.Plugin.Storage;
using AudioPlayer.Plugin.Tags;

namespace Tags.TagLibSharp
{
    /// <summary>
    /// Reads a song's tags with TagLib#; the song itself is made by the host.
    /// </summary>
    [Guid("6d7ff53b-e33b-4b6c-af35-2aed9fc39a2b")]
    public class TagProvider : ITagProvider, IPluginHost
    {
        private IHost _host;

        #region ITagProvider Members

        /// <summary>
        /// A file that TagLib cannot read gives null. A song without a title takes the file's name
        /// without its extension.
        /// </summary>
        public ISong Read(string file)
        {
            try
            {
                using (TagLib.File tags = TagLib.File.Create(file))
                {
                    ISong song = _host.CreateSong();
                    song.Filename = file;
                    song.Title = String.IsNullOrEmpty(tags.Tag.Title) ? Path.GetFileNameWithoutExtension(file) : tags.Tag.Title;
                    song.Artist = tags.Tag.FirstPerformer;
                    song.Album = tags.Tag.Album;
                    song.Genre = tags.Tag.FirstGenre;
                    song.Comment = tags.Tag.Comment;
                    song.Year = (int)tags.Tag.Year;
                    song.Track = (int)tags.Tag.Track;
                    song.Disc = (int)tags.Tag.Disc;
                    song.Length = (int)tags.Properties.Duration.TotalSeconds;
                    return song;
                }
            }
            catch
            {
                return null;
            }
        }

        public string[] Formats
        {
            get { return new string[] { "*.mp3", "*.ogg", "*.flac", "*.wav", "*.wma", "*.m4a" }; }
        }

        #endregion

        #region IPluginHost Members

        public IHost Host
        {
            get { return _host; }
            set { _host = value; }
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
