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

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previous);
        }
    }
}
