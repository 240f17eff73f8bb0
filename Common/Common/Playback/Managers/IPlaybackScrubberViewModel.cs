using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Common.Playback.Managers
{
    /// <summary>
    /// The scrubber a playback manager drives and listens to: position, live state, scope and clip navigation.
    /// </summary>
    public interface IPlaybackScrubberViewModel : INotifyPropertyChanged, IDisposable
    {
        DateTime Position { get; set; }

        /// <summary>
        /// The position the user asked to seek to; changes are announced by PropertyChanged.
        /// </summary>
        DateTime SeekToPosition { get; }

        bool IsDragging { get; set; }

        bool IsLive { get; set; }

        double ScopeInMinutes { get; set; }

        double Speed { get; set; }

        bool AlwaysShowKnobTooltip { get; set; }

        bool NeverShowKnobTooltip { get; set; }

        bool StayExpanded { get; set; }

        bool IsThumbnailTooltipEnabled { get; set; }

        bool IgnoreMouse { get; set; }

        bool IsScrubberContextMenuOpen { get; set; }

        DateTime TimeOnMouseRightClickPosition { get; set; }

        PlaybackCommandFeedback VisibleCommandFeedback { get; set; }

        bool GetClipExistsAtPosition(DateTime position, string dataSourceId = null);

        Task JumpToNextClipAsync();

        Task JumpToPreviousClipAsync();

        void RefreshClips();

        void CurrentFeedbackChanged(PlaybackCommandFeedback feedback);
    }
}
