// Stand-in for the video management server's client SDK (Dranetia.Serenity): the user's preferences as stored.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerPhxUserPreferences : ISerPhxUserPreferences
    {
        public ConcurrentDictionary<Dranetia.Phoenix.DataTypes.Enum.PhoenixAction, List<string>> KeyboardShortcuts { get; set; }
        public Dranetia.Phoenix.Common.Constants.PrimeDockPosition PrimeDockPosition { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public ActiveTabIsFullOptions ActiveTabIsFullOption { get; set; }
        public CameraInfoDisplayOptions CameraInfoDisplayOption { get; set; } = CameraInfoDisplayOptions.NumberAndName;
        public string InitialImmersiveCellLayout { get; set; } = "Split";
        public AlertSortType AlertSortType { get; set; }
        public AutoPlayAudioOptions AutoPlayAudioOption { get; set; }
        public PlacingMultipleCamerasOptions PlacingMultipleCamerasOption { get; set; }
        public SourceDoubleClickOptions SourceDoubleClickOption { get; set; }
        public SnapshotFileFormat SnapshotFileFormat { get; set; }
        public WANStreamingOptions WANStreamingOption { get; set; }
        public string SnapshotFolderPath { get; set; }
        public bool AutoSaveSnapshots { get; set; }
        public bool AutoStartAudio { get; set; } = true;
        public bool CollapseSpaceBetweenCells { get; set; }
        public Dranetia.Phoenix.DataTypes.Video.VideoAspectRatioMode VideoAspectRatioOption { get; set; }
        public bool IsAutomaticPTZModeEnabled { get; set; }
        public bool IsFeedbackOverlayEnabled { get; set; }
        public bool IsHighlightSelectedCameraEnabled { get; set; }
        public bool IsScrollToSelectedCameraEnabled { get; set; }
        public bool IsMissionControlDockable { get; set; }
        public bool KeepOpenWindows { get; set; }
        public bool ShowAdvancedAnalyticsActiveOverlays { get; set; }
        public bool ShowImmersivePositionIndicator { get; set; }
        public bool ShowSourceNames { get; set; } = true;
        public bool ShowThumbnailsInInfoPanels { get; set; }
        public bool ShowTimeInWindow { get; set; }
        public bool ShowTimelineTimestamp { get; set; }
        public bool ShowTopOverlayBar { get; set; }
        public bool SwitchToLowLatencyModeForPtzInput { get; set; }
        public bool UseLiveLabelForTimestamp { get; set; }
        public bool IsWatchedExpanded { get; set; }
        public bool IsTagsExpanded { get; set; }
        public bool IsLinkedDataSourcesExpanded { get; set; }
        public bool IsDetailsExpanded { get; set; }
        public List<string> DisabledWarningMessageKeys { get; set; }
        public ConcurrentDictionary<string, DateTime> SnoozedWarningMessageKeys { get; set; }
    }
}
