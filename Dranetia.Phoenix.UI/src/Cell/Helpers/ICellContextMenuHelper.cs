/*
 * Connects the cell context menu to the video cell it belongs to. It reports PTZ and playback
 * status, exposes rotation, immersive and sync-group state, and holds the toggles behind each
 * overlay menu entry. Because it raises property-changed notifications, a menu can follow toggles
 * that change elsewhere. Most of the overlay toggles have same-named flags among the parameters of
 * ICellDataSourceHelper.GetVideoConfiguration.
 */
using System.ComponentModel;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using System;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public interface ICellContextMenuHelper : INotifyPropertyChanged
    {
        /// <summary>
        /// Receives an exception raised by a menu action so it can be turned into a notification on
        /// the cell.
        /// </summary>
        void ExceptionCellNotificationConverter(Exception ex);

        CameraPtzStatus GetStatus();
        ISerPlaybackState GetPlaybackState();

        /// <summary>
        /// The counterpart of the read-only VideoRotation property below, and the path by which the
        /// rotate command changes it.
        /// </summary>
        void SetRotate(VideoRotation rotation);

        void ShowCellCallUpDialog(CallUpDialogMode mode);

        bool ShowVideoStatsOverlay { get; set; }

        bool IsImmersive { get; }

        bool IsGenericImmersive { get; }

        VideoRotation VideoRotation { get; }

        bool ShowSimpleMotionOverlay { get; set; }

        bool ShowAnalyticsDrawingDataOverlay { get; set; }

        bool ShowLatencyMeasurementTool { get; set; }

        StreamError StreamError { get; }

        VideoCellViewModelBase VideoCellViewModel { get; }

        ICellParentTabViewModel ParentTabViewModel { get; }

        TabType ParentTabType { get; }

        bool IsPixelSearchEnabled { get; }

        bool IsInSyncGroup { get; }

        /// <summary>
        /// These five advanced analytics toggles each match an overlay choice in the menu. Four of
        /// them have a like-named flag in GetVideoConfiguration. The reset-count toggle has none.
        /// </summary>
        bool ShowAdvancedAnalyticsBoundingBoxes { get; set; }

        bool ShowAdvancedAnalyticsDetectionZones { get; set; }

        bool ShowAdvancedAnalyticsCountingLines { get; set; }

        bool ShowAdvancedAnalyticsCountingLineCounts { get; set; }

        bool ShowAdvancedAnalyticsResetCountOverlays { get; set; }
    }
}
