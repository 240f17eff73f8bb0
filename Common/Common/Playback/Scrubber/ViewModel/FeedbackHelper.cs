using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Playback.Managers;

namespace Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// Shows the feedback of the current playback command on a scrubber, when the user has the feedback overlay on.
    /// </summary>
    public class FeedbackHelper
    {
        private readonly IPlaybackScrubberViewModel _viewModel;
        private readonly IUserPreferencesProvider _userPreferencesProvider;

        public FeedbackHelper(IPlaybackScrubberViewModel viewModel, IUserPreferencesProvider userPreferencesProvider)
        {
            _viewModel = viewModel;
            _userPreferencesProvider = userPreferencesProvider;
        }

        public void CurrentFeedbackChanged(PlaybackCommandFeedback feedback)
        {
            bool enabled = _userPreferencesProvider == null || _userPreferencesProvider.IsFeedbackOverlayEnabled;
            _viewModel.VisibleCommandFeedback = enabled ? feedback : PlaybackCommandFeedback.None;
        }
    }
}
