using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Functional.Option;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Dimensions;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.Alarms;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Plugin;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.LinkedPtz;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Immersive = Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// This is the base class for video tabOrCellViewModel widgets.
    /// It contains all the functionality necessary to display a single camera, decoder, or map video.
    /// </summary>
    /// <seealso cref="TabOrCellViewModel, ICanPtz, ICanMousePtz, IHaveTucsonController, IHaveSize, ICanDoPlayback"/>
    public partial class VideoCellViewModelBase
        : CellViewModelBase,
          ICanPtz,
          ICanMousePtz,
          IHaveTucsonController,
          IHaveSize,
          ICanDoPlayback
    {
        /// <summary>
        /// This is the amount of seconds to wait after stopping and restarting an autoRefreshRate timer so we don't get a double spin
        /// </summary>
        private static readonly TimeSpan OVERLAY_REFRESH_RATE_DELAY = TimeSpan.FromSeconds(2);

        private static readonly TimeSpan LOAD_TIMEOUT = TimeSpan.FromSeconds(10);

        #region Video properties

        /// <summary>
        /// Supported modes for the VideoAspectRatio property.
        /// </summary>
        public VideoAspectRatioMode VideoAspectRatio { get; private set; }

        private static readonly NodaTime.Instant UNIX_EPOCH = NodaTime.Instant.FromMillisecondsSinceUnixEpoch(0);

        #endregion Video properties

        /// <summary>
        /// This is used to connect view/code behind related to PixelSearch and the viewModel.
        /// </summary>
        private void PixelSearchViewModel_IsEnabledChanged(object sender, EventArgs<bool> e)
        {
            //If it is changing to Off, we're done with these calls.
            if (!e.Parameter) return;

            // Enabling pixel search first turns off whichever PTZ mode is active, digital or
            // optical, so the two do not both handle the mouse. Both deactivations are fire and
            // forget.
            if (Status == CameraPtzStatus.Digital)
            {
                _ = DeactivateDigitalPtz().RunAsync();
            }
            else if (Status == CameraPtzStatus.Ptz)
            {
                _ = DeactivatePtz().RunAsync();
            }

            // The scrubber is released on every enable, whatever the PTZ status was.
            SetPlaybackScrubberStayExpanded(false);
        }

        /// <summary>
        /// Determine whether cell mouse wheel ctrl events should fire,
        /// based on whether mouse wheel pixel search etc. might intercept the event
        /// </summary>
        private bool CanExecuteCellMouseWheelCommand(MouseWheelEventArgs arg)
        {
            // While pixel search is on, it takes the mouse wheel, so the cell's ctrl-wheel command
            // is blocked.
            return !PixelSearchViewModel.IsEnabled;
        }

        /// <summary>
        /// Handles any actions that need to be done when the streaming state changes
        /// </summary>
        /// <param name="scheduleStreamCleanup">Whether stream cleanup should be scheduled in OnScreenDataSourceManager</param>
        private void StreamingStateChanged(bool scheduleStreamCleanup = false)
        {
            // Goes through _streamStateDelayer rather than updating straight away, so the report
            // to OnScreenDataSourceManager is run by the delayer and not inline here.
            _streamStateDelayer.Execute(UpdateOnScreenDataSourceInfo);

            if (scheduleStreamCleanup)
            {
                _workspaceManager.OnScreenDataSourceManager.ScheduleStreamCleanup();
            }
        }

        /// <summary>
        /// Reports the streaming state of the current data source to the OnScreenDataSourceManager,
        /// and releases the previously reported data source if it has changed.
        /// </summary>
        private void UpdateOnScreenDataSourceInfo()
        {
            var dataSourceId = DataSourceID;

            // When the cell now shows a different data source, the previously reported one is
            // marked not streaming for this cell. If there was no earlier report, the null check
            // yields false and nothing is released.
            if (_lastOnScreenDataSource?.DataSourceID.IsDifferent(dataSourceId) ?? false)
            {
                _workspaceManager.OnScreenDataSourceManager.StreamingStateChanged(_lastOnScreenDataSource, this, false);
            }

            // With no data source, nothing new is reported and _lastOnScreenDataSource keeps its
            // old value, so a later data source still releases the earlier one.
            if (dataSourceId.HasValue())
            {
                var streaming = GetStreamingState();
                var onScreenDataSource = new OnScreenDataSource(dataSourceId);
                _workspaceManager.OnScreenDataSourceManager.StreamingStateChanged(onScreenDataSource, this, streaming);
                // Remembered so the next update can release this data source once the cell
                // switches away from it.
                _lastOnScreenDataSource = onScreenDataSource;
            }
        }

        /// <summary>
        /// Determines the VideoStreamingState of the current cell.
        /// </summary>
        public bool GetStreamingState()
        {
            // A cell counts as streaming only when all four hold: loaded, a data source is set,
            // the error message is exactly the NoErrorStreamMessage singleton, and a
            // TucsonController exists. Any stream error makes this false.
            return IsLoaded
                   && DataSourceID.HasValue()
                   && StreamErrorMessage == NoErrorStreamMessage.Instance
                   && TucsonController != null;
        }

        /// <summary>
        /// Handles any actions that need to be done when a QueryStreamsMessage is received.
        /// </summary>
        private void QueryStreamsMessageReceived(QueryStreamsMessage msg)
        {
            if (IsCleanedUp)
            {
                // Although this cleanup is scheduled in the event queue of the tab viewmodel
                // the messenger holds onto a weak reference to this object
                // and Could receive the message before the message is cleared by the tab viewmodel.
                return;
            }

            // Update OnScreenDataSourceManager if data source exists and is streaming
            // This will avoid a streamingState clean thread being prematurely fired.
            var streaming = GetStreamingState();
            // Only the streaming case is reported here; a non-streaming cell sends nothing, so any
            // earlier report stays as it was.
            if (streaming)
            {
                _workspaceManager.OnScreenDataSourceManager.StreamingStateChanged(new OnScreenDataSource(DataSource.ID), this, streaming);
            }

            // Fire and forget: the returned task is dropped, so the handler does not wait for the
            // clip cache to clear.
            _ = ClearClipCache().RunAsync();
        }

        /// <summary>
        /// Handles changes to the IsLoaded property.  Overridden from CellViewModelBase.
        /// </summary>
        protected override void IsLoadedChanged()
        {
            base.IsLoadedChanged();

            // Don't schedule cleanup since the workspace/tab point to this cell anyway,
            // and the media streaming cell is probably the only IsLoaded guy involved.
            StreamingStateChanged();

            // Fire and forget
            if (IsLoaded)
            {
                // Clips are cleared only on the transition to loaded, not when the cell unloads.
                _ = ClearClipCache().RunAsync();
            }
        }

        // Fire and forget
        private async Task ClearClipCache()
        {
            // Destroy previous clips in cache if current data source is different
            if (DataSource != null)
            {
                // The audio data source's cache is cleared only after the main data source's
                // cache, since each call is awaited in turn. If DataSource is null, nothing is
                // cleared.
                await _clipManager.ClearClipCache(DataSource.ID);

                // Clear Bifocal clips as well, if applicable
                if (DataSource.AudioDataSource != null)
                {
                    await _clipManager.ClearClipCache(DataSource.AudioDataSource.ID);
                }
            }
        }

        /// <summary>
        /// Returns true if linked PTZ is enabled.
        /// Otherwise false.
        /// </summary>
        public bool IsInLinkedPtzMode => LinkedPtzHelper.IsLinkedPtzEnabled;

        /// <summary>
        /// Centers the linked PTZ cameras on the given point.
        /// </summary>
        public void CenterLinkedPtzCameras(Point point)
        {
            LinkedPtzHelper.CenterOnPoint(point, CenterOnPointMode.Both);
        }

        /// <summary>
        /// Gets the auxiliary and relay information for the current data source.
        /// </summary>
        public Task<AuxAndRelayCommandsResponse> Get()
        {
            return new AuxAndRelayCommandRequest().Send(_dataSource);
        }

        #region ImmersiveCellLayout

        public Immersive.CellLayout ImmersiveCellLayout
        {
            get => _immersiveCellLayout;

            set => Set(ref _immersiveCellLayout, value);
        }

        #endregion

        #region Advanced Analytics Dynamic State

        public bool IsAdvancedAnalyticsLicensed
        {
            get => _isAdvancedAnalyticsLicensed;
            set => Set(ref _isAdvancedAnalyticsLicensed, value);
        }

        public bool HasOnvifAnalytics
        {
            get => _hasOnvifAnalytics;
            set => Set(ref _hasOnvifAnalytics, value);
        }

        public IList<AnalyticBehaviorType> AvailableAdvancedAnalyticsBehaviorTypes
        {
            get => _availableAdvancedAnalyticsBehaviorTypes;
            set => Set(ref _availableAdvancedAnalyticsBehaviorTypes, value);
        }

        public bool IsAdvancedAnalyticsZoneOverlaysAvailable => GetIsAdvancedAnalyticsOverlayCategoryAvailable(CellAdvancedAnalyticsConstants.OverlayCategory.Zone);

        public bool IsAdvancedAnalyticsCounterOverlaysAvailable =>
            GetIsAdvancedAnalyticsOverlayCategoryAvailable(CellAdvancedAnalyticsConstants.OverlayCategory.Counter);

        #endregion

        #region Advanced Analytics User Preferences

        public bool ShowAdvancedAnalyticsActiveOverlays => UserPreferences?.ShowAdvancedAnalyticsActiveOverlays ?? false;

        public bool ShowAdvancedAnalyticsBoundingBoxes
        {
            get => CellInfo?.ShowAdvancedAnalyticsBoundingBoxes ?? false;

            set
            {
                // The overlay is applied to the controller before CellInfo is updated. If CellInfo
                // is null, the overlay still changes but the getter keeps returning false.
                ApplyAdvancedAnalyticsSettings(showBoundingBoxes: value);
                if (CellInfo != null)
                {
                    CellInfo.ShowAdvancedAnalyticsBoundingBoxes = value;
                }

                // ChangeOriginator is set before the property change is raised, so collaboration
                // handlers can see which property started the change. The same order is used in
                // the three setters below.
                CollaborationWatcher.ChangeOriginator = nameof(ShowAdvancedAnalyticsBoundingBoxes);
                NotifyPropertyChanged(nameof(ShowAdvancedAnalyticsBoundingBoxes));
            }
        }
    
        public bool ShowAdvancedAnalyticsDetectionZones
        {
            get => CellInfo?.ShowAdvancedAnalyticsDetectionZones ?? false;

            set
            {
                ApplyAdvancedAnalyticsSettings(showDetectionZones: value);
                if (CellInfo != null)
                {
                    CellInfo.ShowAdvancedAnalyticsDetectionZones = value;
                }

                CollaborationWatcher.ChangeOriginator = nameof(ShowAdvancedAnalyticsDetectionZones);
                NotifyPropertyChanged(nameof(ShowAdvancedAnalyticsDetectionZones));
            }
        }

        public bool ShowAdvancedAnalyticsCountingLines
        {
            get => CellInfo?.ShowAdvancedAnalyticsCountingLines ?? false;

            set
            {
                ApplyAdvancedAnalyticsSettings(showCountingLines: value);
                if (CellInfo != null)
                {
                    CellInfo.ShowAdvancedAnalyticsCountingLines = value;
                }

                CollaborationWatcher.ChangeOriginator = nameof(ShowAdvancedAnalyticsCountingLines);
                NotifyPropertyChanged(nameof(ShowAdvancedAnalyticsCountingLines));
            }
        }

        public bool ShowAdvancedAnalyticsCountingLineCounts
        {
            get => CellInfo?.ShowAdvancedAnalyticsCountingLineCounts ?? false;

            set
            {
                ApplyAdvancedAnalyticsSettings(showCountingLineCounts: value);
                if (CellInfo != null)
                {
                    CellInfo.ShowAdvancedAnalyticsCountingLineCounts = value;
                }

                CollaborationWatcher.ChangeOriginator = nameof(ShowAdvancedAnalyticsCountingLineCounts);
                NotifyPropertyChanged(nameof(ShowAdvancedAnalyticsCountingLineCounts));
            }
        }

        #endregion

        #region High Density Layout

        public bool IsHighDensityLayout => !IsMaximizedCellActivated && ParentTabViewModel?.CurrentLayout?.IsHighDensityLayout() == true;

        public bool IsSuperHighDensityLayout => !IsMaximizedCellActivated && ParentTabViewModel?.CurrentLayout?.IsSuperHighDensityLayout() == true;

        #endregion

        #region PhoenixAnalytics

        public async Task<bool> SetIsAdvancedAnalyticsLicensed()
        {
            try
            {
                // Licensing is read from DataSource but configs from _dataSource. Behavior types
                // always end up as a non-null list on every path that does not throw.
                IsAdvancedAnalyticsLicensed = await DataSource.GetIsAdvancedAnalyticsLicensedAsync();

                if (_dataSource.SupportsAnalyticConfigs())
                {
                    if (IsAdvancedAnalyticsLicensed)
                    {
                        var advancedConfigs = await _dataSource.GetAnalyticConfigsAsync();
                        // A null configs response gives an empty list, so the Any() checks in the
                        // overlay availability logic never see null.
                        AvailableAdvancedAnalyticsBehaviorTypes = advancedConfigs?.AvailableAnalyticBehaviorTypes ?? new List<AnalyticBehaviorType>();
                    }
                    else
                    {
                        AvailableAdvancedAnalyticsBehaviorTypes = new List<AnalyticBehaviorType>();
                    }
                }
                else
                {
                    // Advanced configs not supported. This is the case for cameras on AN devices.
                    AvailableAdvancedAnalyticsBehaviorTypes =
                        new List<AnalyticBehaviorType> { AnalyticBehaviorType.CountingLine, AnalyticBehaviorType.DetectionZone, AnalyticBehaviorType.Tailgate };
                }

                // Settings are applied after the behavior types are set, because availability of
                // each overlay category depends on those types.
                ApplyAdvancedAnalyticsSettingsIfLicensed();

                // The last argument is false here; the conformance path passes HasOnvifAnalytics
                // instead.
                await VideoCellAdvancedAnalyticsHelper.Initialize(
                    DataSource,
                    IsAdvancedAnalyticsLicensed,
                    ParentTabViewModel.VideoQualitySupportsAdvancedAnalytics(),
                    false);

                // update initial size
                VideoCellAdvancedAnalyticsHelper.OnVideoCellChange(VideoRotation, VideoAspectRatio, 0, Element?.Overlay?.Visual?.RenderSize ?? System.Windows.Size.Empty);
                
            }
            catch (Exception ex)
            {
                Log.WarnException("Error checking advanced analytics license and/or loading available behaviors types.", ex);
            }

            // If an exception is thrown, whatever license value was last assigned is returned,
            // which may come from an earlier call.
            return IsAdvancedAnalyticsLicensed;
        }

        private async Task<bool> SetAnalyticsConformanceAsync()
        {
            try
            {               
                var conformance = await DataSource.GetAnalyticsConformance();

                // The ONVIF flag is set when the conformance list contains the AdvancedMotion
                // member's enum member string value.
                HasOnvifAnalytics = conformance.Contains(AnalyticConformance.AdvancedMotion.GetEnumMemberValue());

                // Onvif analytics have no /configs support, so fall back to counting lines
                if (!AvailableAdvancedAnalyticsBehaviorTypes.Any())
                {
                    AvailableAdvancedAnalyticsBehaviorTypes = new List<AnalyticBehaviorType> { AnalyticBehaviorType.CountingLine };
                }

                ApplyOnvifAnalyticsSettingsIfAvailable();

                await VideoCellAdvancedAnalyticsHelper.Initialize(
                    DataSource,
                    IsAdvancedAnalyticsLicensed,
                    ParentTabViewModel.VideoQualitySupportsAdvancedAnalytics(),
                    HasOnvifAnalytics);

                // update initial size
                VideoCellAdvancedAnalyticsHelper.OnVideoCellChange(VideoRotation, VideoAspectRatio, 0, Element?.Overlay?.Visual?.RenderSize ?? System.Windows.Size.Empty);
            }
            catch (Exception ex)
            {
                Log.WarnException("Error checking advanced analytics license and/or loading available behaviors types.", ex);
            }

            // Returns the license flag rather than HasOnvifAnalytics.
            return IsAdvancedAnalyticsLicensed;
        }

        private bool GetIsAdvancedAnalyticsOverlayCategoryAvailable(CellAdvancedAnalyticsConstants.OverlayCategory overlayCategory)
        {
            // An empty behavior list means no category is available, whatever category is asked
            // for.
            if (!AvailableAdvancedAnalyticsBehaviorTypes.Any())
            {
                return false;
            }

            AnalyticBehaviorType[] overlayCategoryBehaviors;
            // Unknown categories report unavailable. A category is available when at least one of
            // its behaviors is in the available list.
            switch (overlayCategory)
            {
                case CellAdvancedAnalyticsConstants.OverlayCategory.Zone:
                    overlayCategoryBehaviors = CellAdvancedAnalyticsConstants.ZONE_OVERLAY_CATEGORY_BEHAVIORS;
                    break;
                case CellAdvancedAnalyticsConstants.OverlayCategory.Counter:
                    overlayCategoryBehaviors = CellAdvancedAnalyticsConstants.COUNTER_OVERLAY_CATEGORY_BEHAVIORS;
                    break;
                default:
                    return false;
            }

            foreach (var behavior in overlayCategoryBehaviors)
            {
                if (AvailableAdvancedAnalyticsBehaviorTypes.Contains(behavior))
                {
                    return true;
                }
            }

            return false;
        }

        private void ApplyAdvancedAnalyticsSettingsIfLicensed()
        {
            if (IsAdvancedAnalyticsLicensed)
            {
                // Each requested visibility is combined with whether its category is available, so
                // a user preference alone cannot show an overlay that the camera does not support.
                // Active overlays, bounding boxes and zones are gated by the zone category; both
                // counting-line settings are gated by the counter category.
                ApplyAdvancedAnalyticsSettings(
                    ShowAdvancedAnalyticsActiveOverlays && IsAdvancedAnalyticsZoneOverlaysAvailable,
                    ShowAdvancedAnalyticsBoundingBoxes && IsAdvancedAnalyticsZoneOverlaysAvailable,
                    ShowAdvancedAnalyticsDetectionZones && IsAdvancedAnalyticsZoneOverlaysAvailable,
                    ShowAdvancedAnalyticsCountingLines && IsAdvancedAnalyticsCounterOverlaysAvailable,
                    ShowAdvancedAnalyticsCountingLineCounts && IsAdvancedAnalyticsCounterOverlaysAvailable
                );
            }
            else
            {
                // Without a license, the controller is left as it is and only the helper's
                // visibilities are refreshed.
                UpdateVideoCellAdvancedAnalyticsHelper();
            }
        }

        private void ApplyAdvancedAnalyticsSettings(
            bool? showActiveOverlays = null,
            bool? showBoundingBoxes = null,
            bool? showDetectionZones = null,
            bool? showCountingLines = null,
            bool? showCountingLineCounts = null
        )
        {
            // Null arguments are passed through unchanged, so a caller can set one overlay and
            // leave the others alone. The helper is refreshed even when there is no
            // TucsonController.
            TucsonController?.ConfigureOnvifAnalyticsOverlays(showActiveOverlays, showBoundingBoxes, showDetectionZones, showCountingLines, showCountingLineCounts);
            UpdateVideoCellAdvancedAnalyticsHelper();
        }

        private void ApplyOnvifAnalyticsSettingsIfAvailable()
        {
            if (HasOnvifAnalytics)
            {
                // Apply showBoundingBoxes only.
                ApplyAdvancedAnalyticsSettings(showBoundingBoxes: (ShowAdvancedAnalyticsBoundingBoxes && IsAdvancedAnalyticsZoneOverlaysAvailable));
            }
            else
            {
                UpdateVideoCellAdvancedAnalyticsHelper();
            }
        }

        #endregion

        #region Immersive Cell Layout

        private async Task ExecuteSetImmersiveCellLayoutCommand(Immersive.CellLayout cellLayout)
        {
            // An equal layout is skipped as a no-op except AllEqual, which is always resent to the
            // controller even when it is already the current value.
            if (_immersiveCellLayout == cellLayout && _immersiveCellLayout != Immersive.CellLayout.AllEqual)
            {
                Log.Debug($"Cell Layout already set to {cellLayout}");
                return;
            }

            Log.Debug($"Setting Cell Layout to {cellLayout}...");

            try
            {
                // Only SetImmersiveCellLayout is called here, so ImmersiveCellLayout is not
                // changed by this method. The value is only updated when the get command reads it
                // back.
                await CellPtzHelper.PtzController.SetImmersiveCellLayout(cellLayout);
            }
            catch (Exception e)
            {
                Log.WarnException("Exception while setting the cell layout", e);
            }
        }

        private async Task ExecuteGetImmersiveCellLayoutCommand()
        {
            Log.Debug("Getting Cell Layout...");

            try
            {
                var result = await CellPtzHelper.PtzController.GetImmersiveCellLayout();

                // An empty result leaves the current layout unchanged.
                if (result.HasValue)
                {
                    ImmersiveCellLayout = result.Value;

                    Log.Debug($"Got Cell Layout {ImmersiveCellLayout}");
                }
            }
            catch (Exception e)
            {
                Log.WarnException("Exception while getting the cell layout", e);
            }
        }

        #endregion

        #region DataSource


        private void DataSourceModifiedMessageReceived(DataSourceModifiedMessage msg)
        {
            // Only a change to this cell's own data source raises a DataSource change
            // notification.
            if (msg.DataSourceID == DataSourceID)
            {
                // DataSource is a derived property from this Id, assuming the relative data source of this cell is queried, datasource property will be updated as well.
                NotifyPropertyChanged(nameof(DataSource));
            }
        }
        #endregion

        #region VideoCellAdvancedAnalytics

        private static readonly TimeSpan MAX_SNAPSHOT_WAIT = TimeSpan.FromSeconds(3);
        public VideoCellAdvancedAnalyticsHelper VideoCellAdvancedAnalyticsHelper { get; }

        private void UpdateVideoCellAdvancedAnalyticsHelper()
        {
            // The zone and counter visibilities are gated by category availability, in the same
            // way as when settings are applied.
            VideoCellAdvancedAnalyticsHelper.UpdateVisibilities(
                IsAdvancedAnalyticsLicensed,
                ShowAdvancedAnalyticsDetectionZones &&  IsAdvancedAnalyticsZoneOverlaysAvailable,
                ShowAdvancedAnalyticsCountingLines && IsAdvancedAnalyticsCounterOverlaysAvailable,
                IsLive,
                Status,
                TucsonController?.IsDisplayedOnEnhancedDecoder ?? false
                );
        }
        
        /// <summary>
        /// Passes the changed line counters on to the advanced analytics helper.
        /// </summary>
        /// <param name="changedCounterIds">IDs of the changed counters.</param>
        public void OnLineCountersChanged(IList<string> changedCounterIds)
        {
            VideoCellAdvancedAnalyticsHelper.OnLineCountersChanged(changedCounterIds);
        }

        #endregion
    }
}
