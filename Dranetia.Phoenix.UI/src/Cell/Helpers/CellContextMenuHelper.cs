/*
 * Exposes a video cell view model's state and actions to a context menu, reading and writing
 * through to the wrapped cell rather than keeping copies of its values. A property observer built
 * in the constructor listens to the cell and re-raises changes under this helper's own property
 * names, so bindings on the helper refresh for the properties it observes. That includes a change
 * made through a setter here, once the cell reports it. Rotation is applied to both of the cell's
 * controllers before the cell's rotation value is updated, and playback state is fetched through
 * the cell's playback helper.
 */
using GalaSoft.MvvmLight;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellContextMenuHelper : ObservableObject, ICellContextMenuHelper
    {
        public CellContextMenuHelper(VideoCellViewModelBase videoCellViewModel)
        {
            VideoCellViewModel = videoCellViewModel;

            // Each registration maps a cell property to a change notification for the same-named
            // property on this helper. The observer is stored in a field, so its registrations
            // stay referenced for as long as the helper exists.
            _videoCellVmObserver = new PropertyObserver<VideoCellViewModelBase>(videoCellViewModel)
                                    .RegisterHandler(cell => cell.VideoRotation, cell => RaisePropertyChanged(() => VideoRotation))
                                    .RegisterHandler(cell => cell.StreamErrorMessage, cell =>
                                    {
                                        // StreamError is derived from StreamErrorMessage, so a new
                                        // message can carry the same error, and comparing with the
                                        // last raised value suppresses the notification in that
                                        // case. _lastValue starts at the type's default, so a
                                        // first message whose error equals that default raises
                                        // nothing.
                                        if (StreamError != _lastValue)
                                        {
                                            _lastValue = StreamError;
                                            RaisePropertyChanged(() => StreamError);
                                        }
                                    })
                                    .RegisterHandler(cell => cell.ShowSimpleMotionOverlay, cell => RaisePropertyChanged(() => ShowSimpleMotionOverlay))
                                    .RegisterHandler(cell => cell.ShowAnalyticsDrawingDataOverlay, cell => RaisePropertyChanged(() => ShowAnalyticsDrawingDataOverlay))
                                    .RegisterHandler(cell => cell.ShowLatencyMeasurementTool, cell => RaisePropertyChanged(() => ShowLatencyMeasurementTool))
                                    .RegisterHandler(cell => cell.ShowVideoStatsOverlay, cell => RaisePropertyChanged(() => ShowVideoStatsOverlay))
                                    .RegisterHandler(cell => cell.ShowAdvancedAnalyticsBoundingBoxes, cell => RaisePropertyChanged(nameof(ShowAdvancedAnalyticsBoundingBoxes)))
                                    .RegisterHandler(cell => cell.ShowAdvancedAnalyticsDetectionZones, cell => RaisePropertyChanged(nameof(ShowAdvancedAnalyticsDetectionZones)))
                                    .RegisterHandler(cell => cell.ShowAdvancedAnalyticsCountingLines, cell => RaisePropertyChanged(nameof(ShowAdvancedAnalyticsCountingLines)))
                                    .RegisterHandler(cell => cell.ShowAdvancedAnalyticsCountingLineCounts, cell => RaisePropertyChanged(nameof(ShowAdvancedAnalyticsCountingLineCounts)));
        }

        public CameraPtzStatus GetStatus()
            => VideoCellViewModel.Status;

        public void ExceptionCellNotificationConverter(Exception ex)
            => VideoCellViewModel.ExceptionCellNotificationConverter(ex);

        /// <summary>
        /// Returns null instead of throwing when the cell, its playback helper or its current
        /// playback manager is missing.
        /// </summary>
        public Serenity.Interfaces.Custom.ISerPlaybackState GetPlaybackState()
            => VideoCellViewModel?.CellPlaybackHelper?.GetCurrentPlaybackManager()?.GetPlaybackState();

        /// <summary>
        /// Requires TucsonController; without it nothing is rotated, and VideoRotation keeps its
        /// old value.
        /// </summary>
        public void SetRotate(VideoRotation rotation)
        {
            if (VideoCellViewModel.TucsonController == null)
            {
                Log.Warn($"Could not rotate, TucsonController is null");
                return;
            }

            VideoCellViewModel.TucsonController.Rotate(rotation);
            VideoCellViewModel.CellPtzHelper.PtzController.Rotate(rotation);
            // Set last, so the VideoRotation change that the observer relays comes after both
            // controllers have rotated.
            VideoCellViewModel.VideoRotation = rotation;
        }

        public void ShowCellCallUpDialog(CallUpDialogMode mode)
             => VideoCellViewModel.ShowCellCallUpDialog(System.Windows.Input.Key.None, mode);

        public VideoCellViewModelBase VideoCellViewModel { get; private set; }
        /// <summary>
        /// The immersive checks fall back to false when the data source or its device info is
        /// missing.
        /// </summary>
        public bool IsImmersive => VideoCellViewModel?.DataSource?.DeviceInfo?.IsImmersive ?? false;
        public bool IsGenericImmersive => VideoCellViewModel?.DataSource?.DeviceInfo?.IsGenericImmersive ?? false;
        public VideoRotation VideoRotation => VideoCellViewModel.VideoRotation;
        /// <summary>
        /// Overlay flags are read from and written to the cell, and this helper stores none of
        /// them; changes to the observed flags reach bindings through the constructor's handlers.
        /// </summary>
        public bool ShowSimpleMotionOverlay { get => VideoCellViewModel.ShowSimpleMotionOverlay; set => VideoCellViewModel.ShowSimpleMotionOverlay = value; }
        public bool ShowAnalyticsDrawingDataOverlay { get => VideoCellViewModel.ShowAnalyticsDrawingDataOverlay; set => VideoCellViewModel.ShowAnalyticsDrawingDataOverlay = value; }
        public bool ShowLatencyMeasurementTool { get => VideoCellViewModel.ShowLatencyMeasurementTool; set => VideoCellViewModel.ShowLatencyMeasurementTool = value; }
        
        public StreamError StreamError => VideoCellViewModel.StreamErrorMessage.StreamError;
        public bool IsPixelSearchEnabled => VideoCellViewModel.PixelSearchViewModel.IsEnabled;
        /// <summary>
        /// Falls back to default(TabType) when the cell has no parent tab or the tab has no
        /// definition.
        /// </summary>
        public TabType ParentTabType => VideoCellViewModel.ParentTabViewModel?.TabDefinition?.TabType ?? default(TabType);
        public bool IsInSyncGroup => VideoCellViewModel.IsInSyncGroup;
        public ICellParentTabViewModel ParentTabViewModel => VideoCellViewModel.ParentTabViewModel;
        public bool ShowVideoStatsOverlay { get => VideoCellViewModel.ShowVideoStatsOverlay; set => VideoCellViewModel.ShowVideoStatsOverlay = value; }
        public bool ShowAdvancedAnalyticsBoundingBoxes { get => VideoCellViewModel.ShowAdvancedAnalyticsBoundingBoxes; set => VideoCellViewModel.ShowAdvancedAnalyticsBoundingBoxes = value; }

        public bool ShowAdvancedAnalyticsDetectionZones { get => VideoCellViewModel.ShowAdvancedAnalyticsDetectionZones; set => VideoCellViewModel.ShowAdvancedAnalyticsDetectionZones = value; }
        public bool ShowAdvancedAnalyticsCountingLines { get => VideoCellViewModel.ShowAdvancedAnalyticsCountingLines; set => VideoCellViewModel.ShowAdvancedAnalyticsCountingLines = value; }
        public bool ShowAdvancedAnalyticsCountingLineCounts { get => VideoCellViewModel.ShowAdvancedAnalyticsCountingLineCounts; set => VideoCellViewModel.ShowAdvancedAnalyticsCountingLineCounts = value; }
        /// <summary>
        /// Reads and writes the cell's advanced-analytics helper rather than the cell itself.
        /// </summary>
        public bool ShowAdvancedAnalyticsResetCountOverlays { get => VideoCellViewModel.VideoCellAdvancedAnalyticsHelper.ShowResetCountOverlays; set => VideoCellViewModel.VideoCellAdvancedAnalyticsHelper.ShowResetCountOverlays = value; }

        private readonly PropertyObserver<VideoCellViewModelBase> _videoCellVmObserver;
        /// <summary>
        /// The last StreamError for which a change was raised; only the StreamErrorMessage handler
        /// reads or writes it.
        /// </summary>
        private StreamError _lastValue;
    }
}
