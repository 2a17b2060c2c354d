// Stand-in for Managed DirectX's Microsoft.DirectX.AudioVideoPlayback.Audio, which needs a Windows
// sound device. It is not a player: it opens the file and writes one line to standard output for
// each Play, Pause and Stop.
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback
{
    public class Audio : IDisposable
    {
        private string _fileName;
        private bool _playing;

        public Audio(string fileName)
        {
            Open(fileName);
        }

        public void Open(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("No such audio file", fileName);

            _fileName = fileName;
            _playing = false;
        }

        public void Play()
        {
            _playing = true;
            Console.WriteLine("Audio: playing " + _fileName);
        }

        public void Pause()
        {
            _playing = false;
            Console.WriteLine("Audio: paused " + _fileName);
        }

        public void Stop()
        {
            _playing = false;
            Console.WriteLine("Audio: stopped " + _fileName);
        }

        public bool Playing
        {
            get { return _playing; }
        }

        public void Dispose()
        {
        }
    }
}
