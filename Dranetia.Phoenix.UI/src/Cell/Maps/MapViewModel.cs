/*
 * A map cell's view model that turns marker clicks, marker drags and messenger notifications into
 * side-panel content, new tab windows, marker icon updates and map switches. The constructor wires
 * the commands and registers the message handlers. Status, alarm and access-control messages find
 * the affected marker by its related resource ID and redraw it through MapController. A new alarm
 * can also start HandleCenterOnAlarm, which centers on the marker or picks another drawing and
 * loads it through SelectAndLoadDrawing. Loading then goes through OnBeforeLoadSelectedMap, which
 * saves the outgoing map's dirty settings and loads per-map settings. The _isCenteringOnAlarm flag
 * and the disposal done by the SidePanelViewModel setter are the state these paths share.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Humanizer;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Maps.ViewModels;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Alerts.Messages;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Events;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Events;

namespace Dranetia.Phoenix.UI.Cell.Maps
{
    public class MapViewModel : VxMapViewModel, IDisposable
    {
        /// <summary>
        /// Returned by the DragThreshold override in place of the base class value.
        /// </summary>
        private const int DRAG_THRESHOLD = 25;
        private readonly IHoverContentPanelViewModelFactory _dataSourceInfoModelFactory;
        private readonly ISerRepository _repo;
        private readonly MapCellEnvironment _cellEnvironment;
        private readonly IDispatcher _dispatcher;
        private readonly Common.Interfaces.IFileIO _fileIo;
        /// <summary>
        /// Holds this view model itself while map settings are shown, a data source info view
        /// model, an access point details view model, or null when the panel is closed.
        /// </summary>
        private INotifyPropertyChanged _sidePanelViewModel;
        private bool _isDropAllowed = true;
        /// <summary>
        /// Lets only one HandleCenterOnAlarm run proceed at a time; it is cleared in that method's
        /// finally block.
        /// </summary>
        private bool _isCenteringOnAlarm;
        /// <summary>
        /// Holds the map-selection popup model built when an alarm matches several drawings;
        /// Cleanup cancels it.
        /// </summary>
        private LoadMapModel _loadMapModel;

        public MapViewModel(ISerRepository serRepository, IMessenger messenger,
            MapCellEnvironment cellEnvironment,
            IHoverContentPanelViewModelFactory dataSourceInfoModelFactory,
            Common.Interfaces.IFileIO fileIo,
            IMapControllerFactory mapControllerFactory = null) : base(serRepository, messenger, mapControllerFactory)
        {
            _cellEnvironment = cellEnvironment;
            _dataSourceInfoModelFactory = dataSourceInfoModelFactory;
            _repo = serRepository;
            _fileIo = fileIo;
            // Cached for SelectAndLoadDrawing, which runs the map load through this dispatcher.
            _dispatcher = _cellEnvironment.Dispatcher;

            // The drag handler's task is started with RunAsync and not awaited by the command.
            MarkerDragCommand = new RelayCommand<List<MapMarkerModel>>((content) => ExecuteMarkerDrag(content).RunAsync());
            MarkerClickedCommand = new AsyncDelegateCommand<(MapMarkerModel Marker, bool CtrlKeyPressed)>(ExecuteMarkerClicked);
            SidePanelCloseCommand = new RelayCommand(() => SidePanelViewModel = null);
            // Showing the settings puts this view model in the side panel; the command can't
            // execute while the panel already shows it.
            ShowUserSettingsCommand = new RelayCommand(() => SidePanelViewModel = this, () => SidePanelViewModel != this);
            RestoreMapSettingsCommand = new RelayCommand(ExecuteRestoreSettingsCommand);

            // The offline and online messages share one handler, which tells them apart by their
            // runtime type.
            messenger.Register<AlarmStatusMessage>(this, AlarmStatusMessageReceived);
            messenger.Register<DataSourceOfflineMessage>(this, DataSourceStatusEventReceived);
            messenger.Register<DataSourceOnlineMessage>(this, DataSourceStatusEventReceived);
            messenger.Register<AlarmIndexRelatedEventReceivedMessage>(this, AlarmIndexRelatedEventReceived);
            messenger.Register<AccessControlEventMessage>(this, AccessControlRelatedEventReceived);
        }

        public ICollection<MapDrawingModel> Maps { get; set; }

        public INotifyPropertyChanged SidePanelViewModel
        {
            get => _sidePanelViewModel;
            private set
            {
                var previousSidePanelVm = _sidePanelViewModel;
                // Set returns false when the value is unchanged, so assigning the current panel
                // again never disposes it.
                if (Set(ref _sidePanelViewModel, value))
                {
                    // The settings panel is this view model, which is IDisposable, so disposing it
                    // here would run Cleanup on the whole map; it is only logged.
                    if (previousSidePanelVm == this)
                    {
                        Log.Debug("Closing map settings dialog");
                    }
                    else
                    {
                        // A panel that implements both interfaces is only disposed; Cleanup runs
                        // only for panels that are not IDisposable.
                        if (previousSidePanelVm is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                        else if (previousSidePanelVm is ICleanup cleanup)
                        {
                            cleanup.Cleanup();
                        }
                    }
                }
            }
        }

        public override int DragThreshold => DRAG_THRESHOLD;

        public bool IsDropAllowed
        {
            get => _isDropAllowed;
            set => Set(ref _isDropAllowed, value);
        }

        public LoadMapModel LoadMapModel
        {
            get => _loadMapModel;
            set => Set(ref _loadMapModel, value);
        }

        public ICommand SidePanelCloseCommand { get; }

        public ICommand MarkerDragCommand { get; }

        public IAsyncCommand<(MapMarkerModel Marker, bool CtrlKeyPressed)> MarkerClickedCommand { get; }

        public ICommand RestoreMapSettingsCommand { get; }

        public ICommand ShowUserSettingsCommand { get; }

        public void LoadDatasourceInNewTabWindow(List<IDataSourceStartInfo> dataSourcesToLaunch)
        {
            // A null or empty list opens nothing.
            if (dataSourcesToLaunch?.Any() != true)
            {
                return;
            }

            _cellEnvironment?.Dispatcher.Dispatch(() => 
                _cellEnvironment.WorkspaceManager.OpenNewTabWindow(
                    dataSourcesToLaunch,
                    null,
                    false,
                    LaunchContentSourceTriggerType.PLUGIN));
        }

        public async Task<bool> TryCenterOnMarkerWithRelatedId(string relatedId, bool select = true)
        {
            // Fails fast with an ArgumentException when the ID has no value, before any marker
            // lookup.
            if (!relatedId.HasValue())
            {
                throw new ArgumentException("relatedId must have a value");
            }

            // The first marker whose related resource ID equals the given ID wins; markers without
            // a related resource are skipped.
            var markerToCenter = Markers.FirstOrDefault(m => m.RelatedResourceModel?.Id == relatedId);
            if (markerToCenter == null)
            {
                Log.Info($"No marker found in loaded map with related resource ID {relatedId}");
                return false;
            }

            // The map is centered before the marker is selected, and the method returns true only
            // after centering finishes.
            await MapController.Center(markerToCenter.Location);
            if (select)
            {
                SelectMarker(markerToCenter);
            }

            return true;
        }

        public async Task<bool> TryCenterOnMarkerWithNumber(int number, bool select = true)
        {
            // Same flow as TryCenterOnMarkerWithRelatedId, matching on the resource number instead
            // of its ID.
            var markerToCenter = Markers.FirstOrDefault(m => m.RelatedResourceModel?.Number == number);
            if (markerToCenter == null)
            {
                Log.Info($"No marker found in loaded map with the number {number}");
                return false;
            }

            await MapController.Center(markerToCenter.Location);
            if (select)
            {
                SelectMarker(markerToCenter);
            }

            return true;
        }

        private async Task ExecuteMarkerClicked((MapMarkerModel Marker, bool CtrlKeyPressed) param)
        {
            var relatedResourceModel = param.Marker?.RelatedResourceModel;

            // A Ctrl-click always closes the side panel, whatever marker was clicked.
            if (param.CtrlKeyPressed)
            {
                SidePanelViewModel = null;
                return;
            }

            switch (relatedResourceModel?.ResourceType)
            {
                case MapResourceType.DataSource:
                    // The data source is fetched from the repository; if it isn't found, the panel
                    // is closed.
                    var dataSource = await _repo.DataSources.GetDataSourceAsync(relatedResourceModel.Id);
                    SidePanelViewModel = dataSource == null ? null : _dataSourceInfoModelFactory.NewDataSourceInfoViewModel(dataSource);
                    break;

                case MapResourceType.AccessPoint:
                    // If the resource is not an ISerAccessPoint, the side panel keeps its current
                    // content; if the access point has no device, the panel is closed.
                    var accessPoint = relatedResourceModel.Resource as ISerAccessPoint;
                    if (accessPoint != null)
                    {
                        var device = await accessPoint.GetDevice();
                        SidePanelViewModel = device == null
                            ? null
                            : new AccessPointDetailsViewModel(accessPoint, device, _repo, _cellEnvironment.WorkspaceManager);
                    }

                    break;
                default:
                    // A click with no marker, no related resource or any other resource type
                    // closes the panel.
                    SidePanelViewModel = null;
                    break;
            }
        }

        private Task ExecuteMarkerDrag(List<MapMarkerModel> markers)
        {
            // Only data-source markers with a non-empty ID are launched, e.g. dragging a
            // data-source marker, an access-point marker and a marker with no resource yields one
            // start info.
            var dataSourcesToLaunch = new List<IDataSourceStartInfo>();
            markers?.ForEach(source =>
            {
                var id = source.RelatedResourceModel?.Id;
                if (!id.IsNullOrEmpty() && source.RelatedResourceModel.ResourceType == MapResourceType.DataSource)
                {
                    dataSourcesToLaunch.Add(new DataSourceStartInfo(id));
                }
            });

            if (dataSourcesToLaunch.Count > 0)
            {
                LoadDatasourceInNewTabWindow(dataSourcesToLaunch);
            }

            // The work is synchronous, so a completed task is returned.
            return Task.CompletedTask;
        }

        private void ExecuteRestoreSettingsCommand()
        {
            // Nothing happens when no map is loaded.
            var drawing = LoadedMap;
            if (drawing != null)
            {
                var options = _cellEnvironment.WorkspaceManager.GetDefaultMapSettings();
                // Default settings are filled from the drawing's actions, then four values are
                // copied into the existing MapSettings object; its other properties keep their
                // current values.
                drawing.DrawingActions.PopulateDefaultSettings(options);

                MapSettings.ShowCameraNumbers = options.ShowCameraNumbers;
                MapSettings.CameraNumberColor = options.CameraNumberColor;
                MapSettings.BackgroundColor = options.BackgroundColor;
                MapSettings.MarkerSize = options.MarkerSize;
            }
        }

        private void AlarmStatusMessageReceived(AlarmStatusMessage obj)
        {
            // Status changes are ignored while a map is loading.
            if (IsLoadingMap)
            {
                return;
            }

            // A marker whose related ID is null gives null from the ?. call, and ?? false turns
            // that into no match.
            var affectedMarker = Markers.FirstOrDefault(marker => marker.RelatedResourceModel?.Id.Equals(obj.DataSourceID) ?? false);
            if (affectedMarker != null)
            {
                // The alert badge follows AlertCount, while centering below depends on AlarmCount
                // and IsNew.
                affectedMarker.IconName.AlertActive = obj.AlertCount > 0;
                MapController?.UpdateMarker(affectedMarker);
            }

            if (obj.IsNew && obj.AlarmCount > 0)
            {
                // Centering is started without awaiting, so this handler returns at once.
                HandleCenterOnAlarm(obj.DataSourceID, obj.SystemID).RunAsync();
            }
        }

        private void AlarmIndexRelatedEventReceived(AlarmIndexRelatedEventReceivedMessage obj)
        {
            if (IsLoadingMap)
            {
                return;
            }

            // Events without an alarm input ID in their properties leave every marker unchanged.
            var alarmId = obj.SerEvent.GetAlarmInputIdFromProperties();
            if (alarmId != null)
            {
                var affectedMarker = Markers.FirstOrDefault(marker => marker.RelatedResourceModel?.Id.Equals(alarmId) ?? false);
                UpdateAffectedMarker(obj.SerEvent, affectedMarker);
            }
        }

        private void DataSourceStatusEventReceived(object message)
        {
            string dataSourceId;
            if (IsLoadingMap)
            {
                return;
            }

            // Online is the default, so only the offline case has to set the state.
            IconTargetState targetState = IconTargetState.Online;
            switch (message)
            {
                case DataSourceOfflineMessage offlineMessage:
                    dataSourceId = offlineMessage.DataSourceID;
                    targetState = IconTargetState.Offline;
                    break;

                case DataSourceOnlineMessage onlineMessage:
                    dataSourceId = onlineMessage.DataSourceID;
                    break;

                default:
                    // Any other message type is ignored.
                    return;
            }

            var affectedMarker = Markers.FirstOrDefault(marker => marker.RelatedResourceModel?.Id.Equals(dataSourceId) ?? false);
            if (affectedMarker != null)
            {
                affectedMarker.IconName.TargetState = targetState;
                MapController?.UpdateMarker(affectedMarker);
            }
        }

        private void UpdateAffectedMarker(ISerEvent serEvent, MapMarkerModel updated)
        {
            // The marker is redrawn only when UpdateFromSituation reports a change; a null marker
            // is skipped.
            if (updated?.UpdateFromSituation(serEvent.Situation_Type) == true)
            {
                MapController?.UpdateMarker(updated);
            }
        }

        private void AccessControlRelatedEventReceived(AccessControlEventMessage message)
        {
            // The marker is matched on the access point ID carried by the message, and the redraw
            // follows the rules of UpdateAffectedMarker.
            var affectedMarker = Markers.FirstOrDefault(m => m.RelatedResourceModel?.Id.Equals(message.AccessPointId) ?? false);
            UpdateAffectedMarker(message.Event, affectedMarker);
        }

        private async Task HandleCenterOnAlarm(string relatedId, string systemId)
        {
            // This early return happens before the flag is set, so it leaves a running centering
            // untouched.
            if (IsLoadingMap || _isCenteringOnAlarm || MapSettings == null)
            {
                return;
            }

            try
            {
                // The flag is set inside try, so every later return or exception passes through
                // finally and clears it.
                _isCenteringOnAlarm = true;

                if (!MapSettings.CenterOnAlarm || !relatedId.HasValue())
                {
                    return;
                }

                var onMarker = Markers.FirstOrDefault(m => m.RelatedResourceModel?.Id == relatedId);
                // A marker on the current map is simply centered; another map is searched only
                // when SwitchMapOnAlarm is on.
                if (onMarker != null)
                {
                    await MapController.Center(onMarker.Location);
                }
                else if (MapSettings.SwitchMapOnAlarm)
                {
                    // A missing system ID is only logged; the drawing query still runs with it.
                    if (!systemId.HasValue())
                    {
                        Log.Info("No SystemId was provided. Falling back to default behavior.");
                    }

                    // Matching drawings are sorted by name, so automatic switching always picks
                    // the alphabetically first one.
                    var matchingMaps = (await _repo.Drawings.GetDrawingsWithResource(relatedId, systemId)).OrderBy(d => d.Name).ToList();
                    if (matchingMaps == null || !matchingMaps.Any())
                    {
                        Log.Info($"Resource not found on any map. ID = {relatedId}");
                        return;
                    }

                    ISerDrawing selectedMap = null;

                    if (MapSettings.SwitchAutomatically)
                    {
                        selectedMap = matchingMaps.FirstOrDefault();
                    }
                    else
                    {
                        // Popups and the side panel are closed before the map-selection popup is
                        // shown and its choice is awaited.
                        ClosePopups();
                        LoadMapModel = new LoadMapModel(matchingMaps);

                        selectedMap = await LoadMapModel.ShowSelectMapPopup();
                    }

                    // A null choice, such as a cancelled popup, leaves the current map loaded.
                    if (selectedMap == null)
                    {
                        return;
                    }

                    await SelectAndLoadDrawing(selectedMap);
                    // relatedId was already checked above, so this call won't throw its
                    // ArgumentException.
                    await TryCenterOnMarkerWithRelatedId(relatedId, true);
                }
            }
            catch (TaskCanceledException) { return; }
            catch (Exception ex)
            {
                Log.Error("Error centering on alarm", ex);
            }
            finally
            {
                _isCenteringOnAlarm = false;
            }
        }

        public async Task<bool> SelectAndLoadDrawing(ISerDrawing drawingToLoad)
        {
            // Returns false without changing SelectedMap while another load is in progress.
            if (IsLoadingMap)
            {
                Log.Info("Could not load new drawing, map loading.");
                return false;
            }

            // A drawing not yet in Maps is converted to a map model and added, so Maps must be set
            // before this is called.
            var map = Maps.FirstOrDefault(m => m.ID == drawingToLoad.ID);
            if (map == null)
            {
                Log.Info("No map model found in cell's collection. Adding model for drawing " + drawingToLoad.Name + "/" + drawingToLoad.ID + " to cell");
                map = drawingToLoad.ToMapDrawingModel(_fileIo);
                Maps.Add(map);
            }

            SelectedMap = map;

            // The outer await waits for the dispatch and the inner one for the async load itself,
            // so true is returned only after loading completes.
            await await _dispatcher.InvokeAsync(async () => await LoadSelectedMap());
            return true;
        }

        protected override void OnBeforeLoadSelectedMap(CancellationToken cancellationToken)
        {
            // The outgoing map's changed settings are saved under its ID before the base class
            // prepares the new load.
            if (LoadedMap != null)
            {
                if (MapSettings?.IsDirty == true)
                {
                    _cellEnvironment.WorkspaceManager.SaveMapSettings(LoadedMap.ID, MapSettings);
                    MapSettings.IsDirty = false;
                }
            }

            base.OnBeforeLoadSelectedMap(cancellationToken);
            var settings = _cellEnvironment.WorkspaceManager.GetMapSettings(SelectedMap?.ID);

            // When no settings are stored for the new map, defaults are filled from its drawing
            // and marked clean, so they are saved only if the user changes them.
            if (settings == null)
            {
                settings = _cellEnvironment.WorkspaceManager.GetDefaultMapSettings();
                SelectedMap?.DrawingActions.PopulateDefaultSettings(settings);
                settings.IsDirty = false;
            }

            MapSettings = settings;
        }

        protected override void ClosePopups()
        {
            base.ClosePopups();
            // Closing popups also clears the side panel, which disposes or cleans up whatever it
            // held.
            SidePanelViewModel = null;
        }

        public override void Cleanup()
        {
            // Unsaved settings of the loaded map are written back here as well, so settings
            // changed on the last shown map are kept.
            if (LoadedMap != null)
            {
                if (MapSettings?.IsDirty == true)
                {
                    _cellEnvironment.WorkspaceManager.SaveMapSettings(LoadedMap.ID, MapSettings);
                    MapSettings.IsDirty = false;
                }
            }

            base.Cleanup();
            SidePanelViewModel = null;

            // A pending map-selection popup is cancelled so it doesn't stay open after cleanup.
            LoadMapModel?.CancelCommand.Execute(null);
        }

        /// <summary>
        /// Disposal is the same as Cleanup.
        /// </summary>
        public void Dispose() => Cleanup();
    }
}
