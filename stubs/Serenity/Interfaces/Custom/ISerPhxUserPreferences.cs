// Stand-in for the video management server's client SDK (Dranetia.Serenity): the user's client preferences as stored on the system.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerPhxUserPreferences : INotifyPropertyChanged
    {
        /// <summary>
        /// The keys bound to each action, by key name ("Ctrl", "Right"); null when the user keeps the defaults.
        /// </summary>
        ConcurrentDictionary<Dranetia.Phoenix.DataTypes.Enum.PhoenixAction, List<string>> KeyboardShortcuts { get; set; }
        Dranetia.Phoenix.Common.Constants.PrimeDockPosition PrimeDockPosition { get; set; }
        ActiveTabIsFullOptions ActiveTabIsFullOption { get; set; }
        CameraInfoDisplayOptions CameraInfoDisplayOption { get; set; }
        string InitialImmersiveCellLayout { get; set; }
        AlertSortType AlertSortType { get; set; }
        AutoPlayAudioOptions AutoPlayAudioOption { get; set; }
        PlacingMultipleCamerasOptions PlacingMultipleCamerasOption { get; set; }
        SourceDoubleClickOptions SourceDoubleClickOption { get; set; }
        SnapshotFileFormat SnapshotFileFormat { get; set; }
        WANStreamingOptions WANStreamingOption { get; set; }
        string SnapshotFolderPath { get; set; }
        bool AutoSaveSnapshots { get; set; }
        bool AutoStartAudio { get; set; }
        bool CollapseSpaceBetweenCells { get; set; }
        Dranetia.Phoenix.DataTypes.Video.VideoAspectRatioMode VideoAspectRatioOption { get; set; }
        bool IsAutomaticPTZModeEnabled { get; set; }
        bool IsFeedbackOverlayEnabled { get; set; }
        bool IsHighlightSelectedCameraEnabled { get; set; }
        bool IsScrollToSelectedCameraEnabled { get; set; }
        bool IsMissionControlDockable { get; set; }
        bool KeepOpenWindows { get; set; }
        bool ShowAdvancedAnalyticsActiveOverlays { get; set; }
        bool ShowImmersivePositionIndicator { get; set; }
        bool ShowSourceNames { get; set; }
        bool ShowThumbnailsInInfoPanels { get; set; }
        bool ShowTimeInWindow { get; set; }
        bool ShowTimelineTimestamp { get; set; }
        bool ShowTopOverlayBar { get; set; }
        bool SwitchToLowLatencyModeForPtzInput { get; set; }
        bool UseLiveLabelForTimestamp { get; set; }
        bool IsWatchedExpanded { get; set; }
        bool IsTagsExpanded { get; set; }
        bool IsLinkedDataSourcesExpanded { get; set; }
        bool IsDetailsExpanded { get; set; }
        List<string> DisabledWarningMessageKeys { get; set; }
        ConcurrentDictionary<string, DateTime> SnoozedWarningMessageKeys { get; set; }
    }
}
