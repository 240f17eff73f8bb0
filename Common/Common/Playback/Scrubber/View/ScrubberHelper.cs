using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.View
{
    /// <summary>
    /// Base of the helpers that draw one kind of thing on a scrubber.
    /// </summary>
    public abstract class ScrubberHelper
    {
        protected ScrubberHelper(PlaybackScrubberBase playbackScrubber)
        {
            PlaybackScrubber = playbackScrubber;
        }

        protected PlaybackScrubberBase PlaybackScrubber { get; }

        protected PlaybackScrubberBaseViewModel ViewModel => PlaybackScrubber.ViewModel;

        /// <summary>
        /// A resource as the scrubber finds it (its own, its parents', then the application's).
        /// </summary>
        protected object FindResource(object key)
        {
            return PlaybackScrubber.FindResource(key);
        }
    }
}
