/*
 * Base class for UI-layer scrubber helpers. It passes a PlaybackScrubberV2 to the common
 * ScrubberHelper and exposes the base scrubber and view model as their V2 types, which are null if
 * the base objects are of another type.
 */
using Dranetia.Phoenix.Common.Playback.Scrubber.View;
using Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.View
{
    /// <summary>
    /// Provides common members for all scrubber helper classes.
    /// </summary>
    public abstract class ScrubberHelperUI : ScrubberHelper
    {

        protected ScrubberHelperUI(PlaybackScrubberV2 playbackScrubber)
            : base(playbackScrubber)
        {
        }

        protected PlaybackScrubberV2 PlaybackScrubber => base.PlaybackScrubber as PlaybackScrubberV2;


        protected PlaybackScrubberV2ViewModel ViewModel => base.ViewModel as PlaybackScrubberV2ViewModel;
    }
}
