/*
 * Shows a map in a workspace cell and lets the user open map markers from it. The constructor
 * takes the map list shared across cells, gets a MapViewModel from a static cache (or builds one)
 * and keeps the cell's MapID in step with the selected map through PropertyChanged. Loading waits
 * for the map list before picking the stored map. Double-clicking a marker, typing a camera number
 * or using a PTZ controller built over the map's controller either moves the map or launches data
 * sources in other cells. Cleanup puts the MapViewModel back in the cache under the cell id, and
 * closing the cell removes that entry.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Maps;
using Dranetia.Phoenix.UI.Cell.Util;
using Dranetia.Phoenix.UI.Prime.MapList;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Shutdown;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.Maps
{
    public class MapCellViewModel : CellViewModelBase, ICanPtzMaps
    {
        /// <summary>
        /// Upper bound on how many cameras nearest the view centre are selected or launched at
        /// once.
        /// </summary>
        private const int CAMERA_LOAD_LIMIT = 16;
        /// <summary>
        /// CACHE_EXPIRATION_IN_MINUTES is a const, so it is fixed at compile time and this
        /// initializer gets five minutes even though the const is declared below it.
        /// </summary>
        private static readonly TimeSpan CACHE_EXPIRATION_INTERVAL = TimeSpan.FromMinutes(CACHE_EXPIRATION_IN_MINUTES);
        private const int CACHE_EXPIRATION_IN_MINUTES = 5;
        private const string CACHE_NAME = "map-cache";

        /// <summary>
        /// Static, so all map cells share one cache, keyed by cell id; an entry holds a cell's
        /// MapViewModel between Cleanup and the next construction of a cell with the same id.
        /// </summary>
        private static SimpleMemoryCacher<MapViewModel> Cache { get; } = new SimpleMemoryCacher<MapViewModel>(CACHE_NAME, CACHE_EXPIRATION_INTERVAL, true);

        private readonly IShutdownManager _shutdownManager;
        private readonly ISerRepository _repo;

        private readonly IGlobalMapList _mapList;

        /// <summary>
        /// Order matters: _repo and Maps must be set before GetMapViewModel, which passes _repo to
        /// a new MapViewModel and gives it this Maps collection.
        /// </summary>
        public MapCellViewModel(
            ViewModelContext viewModelContext,
            IHoverContentPanelViewModelFactory dataSourceInfoModelFactory,
            IShutdownManager shutdownManager,
            MapCellEnvironment cellEnvironment,
            IGlobalMapList mapList,
            IMessenger messenger)
            : base(viewModelContext, cellEnvironment)
        {
            CellInfo.ContentType = CellContentType.Map;
            _repo = cellEnvironment.SecurityManager.Repository;
            _shutdownManager = shutdownManager;
            MessengerInstance = messenger;
            CellEnvironment = cellEnvironment;
            _mapList = mapList;
            _mapList.Refreshed += MapList_Refreshed;
            Maps = _mapList.Maps;
            MapViewModel = GetMapViewModel(dataSourceInfoModelFactory, cellEnvironment, messenger);
            // Removing before adding leaves at most one subscription of this cell's handler on the
            // view model.
            MapViewModel.PropertyChanged -= MapViewModel_PropertyChanged;
            MapViewModel.PropertyChanged += MapViewModel_PropertyChanged;
            MarkerDoubleClickedCommand = new AsyncDelegateCommand<(MapMarkerModel markerModel, bool forceMapLoad)>(ExecuteMarkerDoubleClicked);
            CloseCellCommand = new RelayCommand(ExecuteCloseCellCommand);
            MapsCollectionView = CollectionViewSource.GetDefaultView(Maps);
            MapsCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        private void MapList_Refreshed(object sender, EventArgs e)
        {
            // After a refresh, the selected map is pointed at the list entry whose ID matches the
            // loaded map; if that map is gone, SelectedMap becomes null.
            var loadedMap = MapViewModel.LoadedMap;
            if (loadedMap == null) { return; }
            var selectedMap = Maps.FirstOrDefault(m => m.ID == loadedMap.ID);
            MapViewModel.SelectedMap = selectedMap;
        }
        public MapCellEnvironment CellEnvironment { get; }

        public MapViewModel MapViewModel { get; }
        public ObservableCollection<MapDrawingModel> Maps { get; }
        public ICollectionView MapsCollectionView { get; }

        public IPtzControllerBase PtzController { get; set; }

        /// <summary>
        /// Same test that ActivatePtz uses: a map must be selected and its controller must not be
        /// the null controller.
        /// </summary>
        public bool CanActivatePtz => MapViewModel?.SelectedMap != null && !(MapViewModel.MapController is NullMapController);

        /// <summary>
        /// Null when MapViewModel or its Markers is null, so callers check for null as well as for
        /// empty.
        /// </summary>
        private List<MapMarkerModel> SelectedMarkers
            => MapViewModel?.Markers?.Where(marker => marker.IsSelected)?.ToList();

        public ICommand CloseCellCommand { get; }

        public IAsyncCommand<(MapMarkerModel markerModel, bool forceMapLoad)> MarkerDoubleClickedCommand { get; }

        public override void UpdateRefreshRate()
        {
        }

        protected internal override async Task LoadCellContentAsyncInternal(CancellationToken cancelToken)
        {
            // Only a cell with a stored MapID restores a map; otherwise only the base loading
            // runs.
            if (!string.IsNullOrWhiteSpace(CellInfo.MapID))
            {
                // Waiting for the first load of the map list ensures the lookup by ID runs against
                // a filled list.
                await _mapList.InitialLoadTask;
                var selectedMap = Maps.FirstOrDefault(m => m.ID == CellInfo.MapID);
                MapViewModel.SelectedMap = selectedMap;
                // A view model reused from the cache may already show this map, so it is only
                // loaded again when the IDs differ.
                if (MapViewModel.LoadedMap?.ID != CellInfo.MapID)
                {
                    await MapViewModel.LoadSelectedMap();
                }
            }
            await base.LoadCellContentAsyncInternal(cancelToken);
        }

        private void LoadDatasourceInNextAvailableCell(List<IDataSourceStartInfo> dataSourcesToLaunch)
        {
            // Returns quietly for a null or empty list.
            if (!(dataSourcesToLaunch?.Any() ?? false)) { return; }
            Dispatcher.Dispatch(() =>
            {
                // One source goes to the next free cell through the workspace manager; several go
                // through LoadDataSources.
                if (dataSourcesToLaunch.Count == 1)
                {
                    CellEnvironment.WorkspaceManager.LoadCellSourceInNextAvailableCell(dataSourcesToLaunch[0], LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK);
                }
                else
                {
                    LoadDataSources(dataSourcesToLaunch);
                }
            });
        }

        /// <summary>
        /// Keeps only markers whose related resource is a data source with a non-empty id. Example:
        /// a camera with id "a", a drawing marker and a camera without id yield one start info, so
        /// the single-cell path is taken.
        /// </summary>
        private void LoadMarkerDataSources(List<MapMarkerModel> markers)
        {
            var dataSourcesToLaunch = new List<IDataSourceStartInfo>();
            markers?.ForEach(source =>
            {
                var dataSourceId = source.RelatedResourceModel?.Id;
                if (!dataSourceId.IsNullOrEmpty() && source.RelatedResourceModel.ResourceType == MapResourceType.DataSource)
                {
                    dataSourcesToLaunch.Add(new DataSourceStartInfo(dataSourceId));
                }
            });
            if (dataSourcesToLaunch.Count > 0)
            {
                LoadDatasourceInNextAvailableCell(dataSourcesToLaunch);
            }
        }

        private async Task LoadMarkerDrawing(MapMarkerModel marker)
        {
            var mapViewModel = MapViewModel;
            var relatedResource = marker?.RelatedResourceModel;
            if (mapViewModel == null || relatedResource?.ResourceType != MapResourceType.Drawing)
            {
                return;
            }

            // Drawing markers refer to maps by ID; a marker whose drawing is not in the list does
            // nothing.
            var drawingModel = Maps.FirstOrDefault(m => m.ID == relatedResource.Id);
            if (drawingModel == null) { return; }

            mapViewModel.SelectedMap = drawingModel;
            await mapViewModel.LoadSelectedMap();
        }

        private async Task ExecuteMarkerDoubleClicked((MapMarkerModel markerModel, bool forceMapLoad) param)
        {
            var relatedResource = param.markerModel?.RelatedResourceModel;
            var resourceType = relatedResource?.ResourceType ?? MapResourceType.Unknown;
            // A null marker or related resource counts as Unknown and takes the default branch.
            switch (resourceType)
            {
                case MapResourceType.Drawing:
                    {
                        // With forceMapLoad the drawing opens in another cell; without it, it
                        // replaces the map in this cell.
                        if (param.forceMapLoad)
                        {
                            var drawingModel = Maps.FirstOrDefault(m => m.ID == relatedResource.Id);
                            if (drawingModel != null)
                            {
                                await CellEnvironment.WorkspaceManager
                                    .LoadCellSourceInNextAvailableCell(drawingModel, LaunchContentSourceTriggerType.MOUSE_DOUBLE_CLICK);
                            }
                        }
                        else
                        {
                            await LoadMarkerDrawing(param.markerModel);
                        }

                        break;
                    }

                default:
                    {
                        // Loads every selected marker, not only the clicked one.
                        LoadMarkerDataSources(SelectedMarkers);
                        break;
                    }
            }
        }

        protected override async Task ExecuteAssignCamera(string cameraNumber)
        {
            if (string.IsNullOrEmpty(cameraNumber))
            {
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
                return;
            }

            try
            {
                // Non-numeric or out-of-range input such as "12a" throws here and ends in the
                // catch, which shows the same not-found warning.
                int number = Convert.ToInt32(cameraNumber);
                bool cameraFound = await MapViewModel?.TryCenterOnMarkerWithNumber(number, true);
                if (!cameraFound)
                {
                    ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                    ResetCallUpCameras();
                    return;
                }

                HideCellCallUpDialog();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                ShowCellCallUpDialogWarning(PhoenixStrings.DataSourceNotFound);
                ResetCallUpCameras();
            }
        }

        public override void Cleanup()
        {
            // Unsubscribing lets the cached view model outlive this cell without raising events
            // into it.
            OnBeforeCleanup();
            _mapList.Refreshed -= MapList_Refreshed;
            MapViewModel.PropertyChanged -= MapViewModel_PropertyChanged;
            // Stored under the cell id so the next MapViewModel constructed with that id reuses
            // this view model and keeps its loaded map.
            Cache.AddOrUpdate(_cellInfo.Id.ToString(), MapViewModel);
            base.Cleanup();
        }

        private void ExecuteCloseCellCommand()
        {
            Log.Debug("Closing map cell");
            // ContinueWith runs whether the close task completes, faults or is cancelled, then
            // drops the cache entry and cleans the view model, so a closed cell's map is not
            // reused.
            _shutdownManager.RequestClose(this)
                .ContinueWith(t =>
                {
                    Cache.Remove(_cellInfo.Id.ToString());
                    MapViewModel.Cleanup();
                });
        }

        public void EscKeyPressed()
        {
            EnterPTZNavigationMode();
        }

        public void EnterPTZNavigationMode()
        {
            // Status stays On; the cell only stops taking joystick and keyboard input, so PTZ can
            // be resumed.
            if (Status == CameraPtzStatus.On)
            {
                WantsJoystickOrKeyboardInput = false;
                LastInputMode = CellInputMode.NavigationInputMode;
            }
        }

        public bool ActivatePtz()
        {
            if (MapViewModel?.SelectedMap != null && !(MapViewModel.MapController is NullMapController))
            {
                WantsJoystickOrKeyboardInput = true;
                // Each activation builds a new controller over the current MapController, which is
                // how a changed controller gets picked up.
                PtzController = new MapsPtzController(CellEnvironment.Dispatcher, MapViewModel.MapController);
                Status = CameraPtzStatus.On;
                LastInputMode = CellInputMode.PtzInputMode;
                return true;
            }

            return false;
        }

        public void DeactivatePtz()
        {
            WantsJoystickOrKeyboardInput = false;
            Status = CameraPtzStatus.Off;
            LastInputMode = CellInputMode.NavigationInputMode;
        }

        public void ExecuteActivatePtzCommand()
        {
            // Reduces to: if PTZ is On and capturing input, turn it off; otherwise try to activate
            // and turn it off if that fails. Example: Status On in navigation mode skips the first
            // test and ActivatePtz takes input again.
            if (!(Status != CameraPtzStatus.On || !(WantsJoystickOrKeyboardInput == true)) || !ActivatePtz())
            {
                DeactivatePtz();
            }
        }

        private void MapViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MapViewModel.SelectedMap))
            {
                // Keeps CellInfo.MapID current so LoadCellContentAsyncInternal can restore the map
                // later.
                CellInfo.MapID = MapViewModel?.SelectedMap?.ID;
            }
            else if (e.PropertyName == nameof(MapViewModel.MapController))
            {
                // When the controller changes and PTZ is possible, an active PTZ is rebuilt over
                // the new controller; otherwise it is switched fully off. If PTZ is not possible,
                // Status is left unchanged.
                if (CanActivatePtz)
                {
                    if (Status == CameraPtzStatus.On)
                    {
                        ActivatePtz();
                    }
                    else
                    {
                        DeactivatePtz();
                    }
                }
            }
        }

        /// <summary>
        /// This method will return cached map if it cached
        /// Otherwise it will create a new one
        /// </summary>
        private MapViewModel GetMapViewModel(IHoverContentPanelViewModelFactory dataSourceInfoModelFactory, MapCellEnvironment cellEnvironment, IMessenger messenger)
        {
            MapViewModel mapViewModel;
            if (Cache.TryGet(_cellInfo.Id.ToString(), out MapViewModel viewmodel))
            {
                mapViewModel = (MapViewModel)viewmodel;
                // The entry is removed once taken, so a second cell with the same id does not
                // share this instance.
                Cache.Remove(_cellInfo.Id.ToString());
            }
            else
            {
                mapViewModel = new MapViewModel(_repo, messenger, cellEnvironment, dataSourceInfoModelFactory, cellEnvironment.FileIo);
            }

            // Cached or new, the view model is given this cell's Maps collection, which is the
            // shared map list.
            mapViewModel.Maps = Maps;
            return mapViewModel;
        }

        public bool IsPtzMode => Status == CameraPtzStatus.On;

        public async Task GoToHomePosition()
        {
            // The map controller is driven from the dispatcher, and the returned task ends after
            // the inner home move.
            await Dispatcher.Dispatch(async () =>
            {
                await MapViewModel?.MapController?.GoToHomePosition();
            });
        }

        public Task SelectCamerasInView()
        {
            Dispatcher.Dispatch(() =>
            {
                // The selection is captured before it is cleared, for the comparison below.
                var previouslySelected = SelectedMarkers;
                MapViewModel?.ClearSelectionAndClosePopups();

                var camerasInView = MapViewModel?.GetCamerasNearestToCenterOfView(CAMERA_LOAD_LIMIT);
                if (camerasInView != null && camerasInView.Any())
                {
                    // If the nearest cameras match the previous selection they stay cleared, so a
                    // repeated call toggles the selection off. Example: the first call selects
                    // four cameras; a second call on the same view leaves none selected.
                    if (camerasInView.Count != previouslySelected?.Count
                        || !camerasInView.All(marker => previouslySelected.Contains(marker)))
                    {
                        MapViewModel?.SelectMarkers(camerasInView);
                    }
                }
            });

            // Returns at once; the dispatched work may not have run yet.
            return Task.CompletedTask;
        }

        public Task LoadSelectedCameras()
        {
            Dispatcher.Dispatch(() =>
            {
                var selectedMarkers = SelectedMarkers;
                if (selectedMarkers != null && selectedMarkers.Any())
                {
                    // After launching, the selection is cleared and the cell leaves PTZ input,
                    // while PTZ itself stays On.
                    LoadMarkerDataSources(selectedMarkers);
                    MapViewModel?.ClearSelectionAndClosePopups();
                    EnterPTZNavigationMode();
                }
            });

            return Task.CompletedTask;
        }

        public Task LoadCamerasInView()
        {
            Dispatcher.Dispatch(() =>
            {
                // Launches up to sixteen of the cameras nearest the view centre without changing
                // the selection.
                var camerasInView = MapViewModel?.GetCamerasNearestToCenterOfView(CAMERA_LOAD_LIMIT);
                if (camerasInView != null && camerasInView.Any())
                {
                    LoadMarkerDataSources(camerasInView);
                    EnterPTZNavigationMode();
                }
            });

            return Task.CompletedTask;
        }
    }
}
