using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Audio
{
    /// <summary>
    /// Plays one media file at a time; the FromUI calls run on the UI thread.
    /// </summary>
    public interface IMediaPlayer
    {
        Uri MediaSource { get; }

        /// <summary>
        /// Length of the open media in whole seconds, or -1 when it is not known.
        /// </summary>
        int TotalSeconds { get; }

        Task<bool> OpenFromUIAsync(Uri source);

        void PlayFromUI();

        void StopFromUI();

        void CloseFromUI();
    }
}
