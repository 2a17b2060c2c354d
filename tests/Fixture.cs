using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AudioPlayer.Tests
{
    /// <summary>
    /// Each test runs in a folder of its own holding an empty Plugin folder, as the program's
    /// working directory; Config.Init still searches the real Plugin folder beside the program.
    /// </summary>
    public abstract class Fixture : IDisposable
    {
        private readonly string _previous = Directory.GetCurrentDirectory();
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "AudioPlayerTests", Guid.NewGuid().ToString());

        protected Fixture()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Plugin"));
            Directory.SetCurrentDirectory(Folder);
        }

        /// <summary>
        /// Starts the program's plug-ins and library as Program.Main does, without the window.
        /// </summary>
        protected void Start()
        {
            Config.Init();
            Config.Library = null;
        }

        protected void Restart()
        {
            Config.Plugins.Storage.Dispose();
            Start();
        }

        /// <summary>
        /// Copies a file of tests/data into this test's folder, or a sub-folder of it.
        /// </summary>
        protected string Copy(string name, string folder = "")
        {
            string target = Path.Combine(Folder, folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name), target);
            return target;
        }

        protected AudioPlayer.Plugin.Storage.ISong Tag(string name)
        {
            return Config.Plugins.TagProvider.Read(Copy(name));
        }

        public void Dispose()
        {
            if (Config.Plugins.Storage != null)
                Config.Plugins.Storage.Dispose();
            Directory.SetCurrentDirectory(_previous);
        }
    }
}
