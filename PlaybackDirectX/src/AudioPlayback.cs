/*
 * Wraps a DirectX Audio object as an audio playback plugin. Load creates that object on its first
 * call and reopens the same instance for later URLs. Ready is true once the object exists, and
 * Play, Pause, Stop and CanPlay depend on it. Errors caught in Load, Pause and Stop are reported
 * through parameterless error events instead of being thrown. Dispose releases the object.
 */
using Microsoft.DirectX.AudioVideoPlayback;
using System;
using AudioPlayer.Plugin.Playback;
using System.IO;
using System.Runtime.InteropServices;

namespace Playback.DirectX
{
    [Guid("b887ca12-4c89-4e65-aa68-be50a537d63a")]
    public class AudioPlayback : IAudioPlayback
    {
        /// <summary>
        /// The only playback state. It stays null until Load first succeeds, so until then Ready
        /// and CanPlay are false and Pause and Stop do nothing.
        /// </summary>
        private Microsoft.DirectX.AudioVideoPlayback.Audio _audio;

        #region IAudioPlayback Members

        public void Play()
        {
            // The null-conditional call makes Play do nothing before a successful Load. Exceptions
            // from Play are not caught here.
            _audio?.Play();
        }
        
        public void Load(string url)
        {
            try
            {
                // The first load constructs the Audio object, and later loads reuse it through
                // Open so only one instance is held. Any failure raises ErrorGeneral rather than
                // ErrorLoad. If the first construction fails, the field stays null.
                if (_audio == null)
                    _audio = new Audio(url);
                else _audio.Open(url);
            }
            catch { OnErrorGeneral(); }
        }

        public void Pause()
        {
            // Ready is checked first so that reading Playing never touches a null object. A call
            // while nothing is playing is silently skipped.
            if (Ready == true)
                if (_audio.Playing == true)
                    try
                    {
                        _audio.Pause();
                    }
                    catch
                    {
                        OnErrorPlay();
                    }
        }

        public void Stop()
        {
            // Uses the same guards as Pause, and a failed Stop is reported through ErrorPlay as
            // well.
            if (Ready == true)
                if (_audio.Playing == true)
                    try
                    {
                        _audio.Stop();
                    }
                    catch
                    {
                        OnErrorPlay();
                    }
        }

        public void Seek(int position, System.IO.SeekOrigin org)
        {
            throw new NotSupportedException();
        }

        public event EventHandler ErrorLoad;

        /// <summary>
        /// Sufteikimas įvyksta tuomet kai įvyksta klaida atkuriant failą.
        /// </summary>
        public event EventHandler ErrorPlay;

        public event EventHandler ErrorCodec;

        public event EventHandler ErrorSeek;

        /// <summary>
        /// Bendra klaida įvykstanti tuomet kai nepavyksta nustatyti klaidos pobūdžio.
        /// </summary>
        public event EventHandler ErrorGeneral;

        protected void OnErrorLoad()
        {
            // The null check means raising the event with no subscribers does nothing.
            if (ErrorLoad != null)
                ErrorLoad(this, EventArgs.Empty);
        }

        protected void OnErrorPlay()
        {
            if (ErrorPlay != null)
                ErrorPlay(this, EventArgs.Empty);
        }

        protected void OnErrorCodec()
        {
            if (ErrorCodec != null)
                ErrorCodec(this, EventArgs.Empty);
        }

        protected void OnErrorSeek()
        {
            if(ErrorSeek != null)
                ErrorSeek(this, EventArgs.Empty);
        }

        protected void OnErrorGeneral()
        {
            if(ErrorGeneral != null)
                ErrorGeneral(this, EventArgs.Empty);
        }

        #endregion

        #region IPlugin Members

        public string Author
        {
            get { return "Sample Author"; }
        }

        public string URL
        {
            get { return ""; }
        }

        public string Title
        {
            get { return "DirectX Backend"; }
        }

        public string Description
        {
            get { return "Playes audio/video files, through directX"; }
        }

        public string Version
        {
            get { return "0.0.0.1"; }
        }

        public bool CanPlay
        {
            get 
            {
                // CanPlay mirrors Ready: it stays true after any Audio object has been created,
                // even if a later Open failed.
                if (this.Ready == true)
                    return true;
                else return false;
            }
        }

        public bool CanSeek
        {
            get { throw new NotSupportedException(); }
        }

        public bool CanPause
        {
            get { return true; }
        }

        public bool CanChangeVolume
        {
            get { throw new Exception(); }
        }

        public bool CanChangeBalance
        {
            get { throw new Exception(); }
        }

        public bool Ready
        {
	        get
            {
                if (_audio != null)
                    return true;
                else return false;
            }
        }

        public int Volume
        {
            // Volume and Balance setters discard the value, and the getters always return 0.
            set {}
            get { return 0; }
        }

        public int Balance
        {
            set { }
            get { return 0; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Releases the Audio object only if one was ever created; the field itself is left
            // set.
            _audio?.Dispose();
        }

        #endregion

    }
}
