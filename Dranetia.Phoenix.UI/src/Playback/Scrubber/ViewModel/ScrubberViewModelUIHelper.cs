/*
 * Base for scrubber helpers that need the concrete V2 view model; ViewModel is the base one cast
 * to PlaybackScrubberV2ViewModel, null for any other type.
 */
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel
{
    public abstract class ScrubberViewModelUIHelper : ScrubberViewModelHelper
    {
        public ScrubberViewModelUIHelper(PlaybackScrubberV2ViewModel viewModel)
            : base(viewModel)
        { }

        protected new PlaybackScrubberV2ViewModel ViewModel => base.ViewModel as PlaybackScrubberV2ViewModel;
    }
}
