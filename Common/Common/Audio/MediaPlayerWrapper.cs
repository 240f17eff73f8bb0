using System;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Audio
{
    /// <summary>
    /// IMediaPlayer over WPF's MediaPlayer; create and call it on the UI thread.
    /// </summary>
    public class MediaPlayerWrapper : IMediaPlayer
    {
        private readonly MediaPlayer _player = new MediaPlayer();

        public Uri MediaSource => _player.Source;

        /// <summary>
        /// The length is rounded up, so a 90.2 s file reports 91. It stays -1 until the duration is
        /// known, for example before MediaOpened.
        /// </summary>
        public int TotalSeconds => _player.NaturalDuration.HasTimeSpan ? (int)Math.Ceiling(_player.NaturalDuration.TimeSpan.TotalSeconds) : -1;

        public Task<bool> OpenFromUIAsync(Uri source)
        {
            var result = new TaskCompletionSource<bool>();
            // Both handlers detach on whichever event fires first, and TrySetResult ignores any
            // later result, so the task completes exactly once.
            EventHandler opened = null;
            EventHandler<ExceptionEventArgs> failed = null;
            opened = (s, e) => { Detach(); result.TrySetResult(true); };
            failed = (s, e) => { Detach(); result.TrySetResult(false); };
            void Detach()
            {
                _player.MediaOpened -= opened;
                _player.MediaFailed -= failed;
            }
            // Both handlers are attached before Open, so neither outcome can be raised before
            // anything is listening.
            _player.MediaOpened += opened;
            _player.MediaFailed += failed;
            _player.Open(source);
            return result.Task;
        }

        public void PlayFromUI()
        {
            _player.Play();
        }

        public void StopFromUI()
        {
            _player.Stop();
        }

        public void CloseFromUI()
        {
            _player.Close();
        }
    }
}
