// Stand-in for the video management server's client SDK (Dranetia.Serenity): the user's preferences as stored; a change is announced (PropertyChanged, UserPreferenceChangedMessage).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Dranetia.Serenity.Resources.Custom.Messages;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerPhxUserPreferences : ISerPhxUserPreferences
    {
        private ConcurrentDictionary<Dranetia.Phoenix.DataTypes.Enum.PhoenixAction, List<string>> _keyboardShortcuts;
        private Dranetia.Phoenix.Common.Constants.PrimeDockPosition _primeDockPosition;
        private ActiveTabIsFullOptions _activeTabIsFullOption;
        private CameraInfoDisplayOptions _cameraInfoDisplayOption = CameraInfoDisplayOptions.NumberAndName;
        private string _initialImmersiveCellLayout = "Split";
        private AlertSortType _alertSortType;
        private AutoPlayAudioOptions _autoPlayAudioOption;
        private PlacingMultipleCamerasOptions _placingMultipleCamerasOption;
        private SourceDoubleClickOptions _sourceDoubleClickOption;
        private SnapshotFileFormat _snapshotFileFormat;
        private WANStreamingOptions _wanStreamingOption;
        private string _snapshotFolderPath;
        private bool _autoSaveSnapshots;
        private bool _autoStartAudio = true;
        private bool _collapseSpaceBetweenCells;
        private Dranetia.Phoenix.DataTypes.Video.VideoAspectRatioMode _videoAspectRatioOption;
        private bool _isAutomaticPTZModeEnabled;
        private bool _isFeedbackOverlayEnabled;
        private bool _isHighlightSelectedCameraEnabled;
        private bool _isScrollToSelectedCameraEnabled;
        private bool _isMissionControlDockable;
        private bool _keepOpenWindows;
        private bool _showAdvancedAnalyticsActiveOverlays;
        private bool _showImmersivePositionIndicator;
        private bool _showSourceNames = true;
        private bool _showThumbnailsInInfoPanels;
        private bool _showTimeInWindow;
        private bool _showTimelineTimestamp;
        private bool _showTopOverlayBar;
        private bool _switchToLowLatencyModeForPtzInput;
        private bool _useLiveLabelForTimestamp;
        private bool _isWatchedExpanded;
        private bool _isTagsExpanded;
        private bool _isLinkedDataSourcesExpanded;
        private bool _isDetailsExpanded;
        private List<string> _disabledWarningMessageKeys;
        private ConcurrentDictionary<string, DateTime> _snoozedWarningMessageKeys;

        /// <summary>
        /// True while the stored preferences are read: what is read is no change.
        /// </summary>
        private bool _reading;

        public ConcurrentDictionary<Dranetia.Phoenix.DataTypes.Enum.PhoenixAction, List<string>> KeyboardShortcuts { get => _keyboardShortcuts; set => Set(ref _keyboardShortcuts, value); }
        public Dranetia.Phoenix.Common.Constants.PrimeDockPosition PrimeDockPosition { get => _primeDockPosition; set => Set(ref _primeDockPosition, value); }

        public event PropertyChangedEventHandler PropertyChanged;

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) => _reading = true;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) => _reading = false;

        /// <summary>
        /// A changed preference is told to its listeners and to the whole client (UserPreferenceChangedMessage).
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            if (_reading)
            {
                return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            Messenger.Default.Send(new UserPreferenceChangedMessage(name, value));
        }

        public ActiveTabIsFullOptions ActiveTabIsFullOption { get => _activeTabIsFullOption; set => Set(ref _activeTabIsFullOption, value); }
        public CameraInfoDisplayOptions CameraInfoDisplayOption { get => _cameraInfoDisplayOption; set => Set(ref _cameraInfoDisplayOption, value); }
        public string InitialImmersiveCellLayout { get => _initialImmersiveCellLayout; set => Set(ref _initialImmersiveCellLayout, value); }
        public AlertSortType AlertSortType { get => _alertSortType; set => Set(ref _alertSortType, value); }
        public AutoPlayAudioOptions AutoPlayAudioOption { get => _autoPlayAudioOption; set => Set(ref _autoPlayAudioOption, value); }
        public PlacingMultipleCamerasOptions PlacingMultipleCamerasOption { get => _placingMultipleCamerasOption; set => Set(ref _placingMultipleCamerasOption, value); }
        public SourceDoubleClickOptions SourceDoubleClickOption { get => _sourceDoubleClickOption; set => Set(ref _sourceDoubleClickOption, value); }
        public SnapshotFileFormat SnapshotFileFormat { get => _snapshotFileFormat; set => Set(ref _snapshotFileFormat, value); }
        public WANStreamingOptions WANStreamingOption { get => _wanStreamingOption; set => Set(ref _wanStreamingOption, value); }
        public string SnapshotFolderPath { get => _snapshotFolderPath; set => Set(ref _snapshotFolderPath, value); }
        public bool AutoSaveSnapshots { get => _autoSaveSnapshots; set => Set(ref _autoSaveSnapshots, value); }
        public bool AutoStartAudio { get => _autoStartAudio; set => Set(ref _autoStartAudio, value); }
        public bool CollapseSpaceBetweenCells { get => _collapseSpaceBetweenCells; set => Set(ref _collapseSpaceBetweenCells, value); }
        public Dranetia.Phoenix.DataTypes.Video.VideoAspectRatioMode VideoAspectRatioOption { get => _videoAspectRatioOption; set => Set(ref _videoAspectRatioOption, value); }
        public bool IsAutomaticPTZModeEnabled { get => _isAutomaticPTZModeEnabled; set => Set(ref _isAutomaticPTZModeEnabled, value); }
        public bool IsFeedbackOverlayEnabled { get => _isFeedbackOverlayEnabled; set => Set(ref _isFeedbackOverlayEnabled, value); }
        public bool IsHighlightSelectedCameraEnabled { get => _isHighlightSelectedCameraEnabled; set => Set(ref _isHighlightSelectedCameraEnabled, value); }
        public bool IsScrollToSelectedCameraEnabled { get => _isScrollToSelectedCameraEnabled; set => Set(ref _isScrollToSelectedCameraEnabled, value); }
        public bool IsMissionControlDockable { get => _isMissionControlDockable; set => Set(ref _isMissionControlDockable, value); }
        public bool KeepOpenWindows { get => _keepOpenWindows; set => Set(ref _keepOpenWindows, value); }
        public bool ShowAdvancedAnalyticsActiveOverlays { get => _showAdvancedAnalyticsActiveOverlays; set => Set(ref _showAdvancedAnalyticsActiveOverlays, value); }
        public bool ShowImmersivePositionIndicator { get => _showImmersivePositionIndicator; set => Set(ref _showImmersivePositionIndicator, value); }
        public bool ShowSourceNames { get => _showSourceNames; set => Set(ref _showSourceNames, value); }
        public bool ShowThumbnailsInInfoPanels { get => _showThumbnailsInInfoPanels; set => Set(ref _showThumbnailsInInfoPanels, value); }
        public bool ShowTimeInWindow { get => _showTimeInWindow; set => Set(ref _showTimeInWindow, value); }
        public bool ShowTimelineTimestamp { get => _showTimelineTimestamp; set => Set(ref _showTimelineTimestamp, value); }
        public bool ShowTopOverlayBar { get => _showTopOverlayBar; set => Set(ref _showTopOverlayBar, value); }
        public bool SwitchToLowLatencyModeForPtzInput { get => _switchToLowLatencyModeForPtzInput; set => Set(ref _switchToLowLatencyModeForPtzInput, value); }
        public bool UseLiveLabelForTimestamp { get => _useLiveLabelForTimestamp; set => Set(ref _useLiveLabelForTimestamp, value); }
        public bool IsWatchedExpanded { get => _isWatchedExpanded; set => Set(ref _isWatchedExpanded, value); }
        public bool IsTagsExpanded { get => _isTagsExpanded; set => Set(ref _isTagsExpanded, value); }
        public bool IsLinkedDataSourcesExpanded { get => _isLinkedDataSourcesExpanded; set => Set(ref _isLinkedDataSourcesExpanded, value); }
        public bool IsDetailsExpanded { get => _isDetailsExpanded; set => Set(ref _isDetailsExpanded, value); }
        public List<string> DisabledWarningMessageKeys { get => _disabledWarningMessageKeys; set => Set(ref _disabledWarningMessageKeys, value); }
        public ConcurrentDictionary<string, DateTime> SnoozedWarningMessageKeys { get => _snoozedWarningMessageKeys; set => Set(ref _snoozedWarningMessageKeys, value); }
    }
}
