using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace AudioPlayer.Plugin
{
    /// <summary>
    /// Built-in watcher. Scan collects, on a background thread, the files under a folder and its
    /// sub-folders that match the given patterns, then raises Update; GetFiles hands them out.
    /// </summary>
    [Guid("0bf27f81-9248-443d-88b3-3d87792ad134")]
    class DefaultWatcher : IWatcher
    {
        IList<string> _files;

        public DefaultWatcher()
        {
            _files = new List<string>();
        }

        public event EventHandler Update;

        protected void OnUpdate()
        {
            if (Update != null)
                Update(this, EventArgs.Empty);
        }

        public void Scan(string dir, string[] formats)
        {
            Thread thread = new Thread(delegate()
            {
                List<string> files = new List<string>();
                foreach (string format in formats)
                {
                    files.AddRange(Directory.GetFiles(dir, format, SearchOption.AllDirectories));
                }
                _files = files;
                OnUpdate();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public IList<string> GetFiles()
        {
            return _files;
        }

        public void Dispose()
        {
        }
    }
}
