namespace Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// Base of the helpers that do one part of a scrubber view model's work.
    /// </summary>
    public abstract class ScrubberViewModelHelper
    {
        protected ScrubberViewModelHelper(PlaybackScrubberBaseViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        protected PlaybackScrubberBaseViewModel ViewModel { get; }

        /// <summary>
        /// Lets go of the timers and handlers the helper holds.
        /// </summary>
        public virtual void Cleanup()
        {
        }
    }
}
