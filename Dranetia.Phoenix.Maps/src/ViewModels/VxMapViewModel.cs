using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Maps.Oda;
using Dranetia.Phoenix.Maps.Tooltip;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.Maps.ViewModels
{
    public class VxMapViewModel : CommonViewModelBase
    {
        /// <summary>
        /// Single-slot gate so that only one load of a map runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _loadMapSemaphore = new SemaphoreSlim(1, 1);
        private CancellationTokenSource _loadTokenSource;
        private MapDrawingModel _selectedMap;
        private bool _isLoadingMap;
        private IMapController _mapController;
        private readonly TooltipModelFactory _tooltipModelFactory;
        private const int DEFAULT_DRAG_THRESHOLD = 0;
        private ISerMapSettings _mapSettings;

        public VxMapViewModel(ISerRepository serRepository, IMessenger messenger, IMapControllerFactory mapControllerFactory = null) :base(messenger)
        {
            _loadTokenSource = new CancellationTokenSource();

            this.MapControllerFactory = mapControllerFactory ?? new MapControllerFactory();
            _tooltipModelFactory = new TooltipModelFactory(serRepository);

            MapController = new NullMapController();
            Markers = new ObservableCollection<MapMarkerModel>();

            MessengerInstance.Register<ApplicationExitMessage>(this, true, OnApplicationExit);

            DropCommand = new AsyncDelegateCommand<DragEventArgs>(ExecuteDropCommand);
        }

        /// <summary>
        /// allow drags of up to (but not including) this many pixels to be treated as clicks
        /// </summary>
        public virtual int DragThreshold { get => DEFAULT_DRAG_THRESHOLD; }
        public AsyncDelegateCommand<DragEventArgs> DropCommand { get; }
        public ObservableCollection<MapMarkerModel> Markers { get; }

        

        public bool IsLoadingMap
        {
            get => _isLoadingMap;
            set => Set(ref _isLoadingMap, value);
        }

        public MapDrawingModel SelectedMap
        {
            get => _selectedMap;
            set => Set(ref _selectedMap, value);
        }

        /// <summary>
        /// The map that was most recently loaded in full by LoadSelectedMap; null while a load is in progress.
        /// </summary>
        public MapDrawingModel LoadedMap { get; private set; }

        public IMapControllerFactory MapControllerFactory { get; }

        public IMapController MapController
        {
            get => _mapController;
            set => Set(ref _mapController, value);
        }

        public ISerMapSettings MapSettings
        {
            get => _mapSettings;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(MapSettings));
                }

                Set(ref _mapSettings, value);
            }
        }

        public virtual async Task LoadSelectedMap()
        {
            // Cancel any earlier load, so a load still waiting at the gate throws as soon as it
            // gets in.
            _loadTokenSource?.Cancel();

            // Each load keeps its own token source; the finally block compares it with the field
            // to tell whether a newer load has started.
            var thisLoadTokenSource = new CancellationTokenSource();
            _loadTokenSource = thisLoadTokenSource;
            try
            {
                // Only one thread can enter load map at a time.
                await _loadMapSemaphore.WaitAsync();
                // Checked after the wait, because a newer call may have cancelled this one while
                // it was queued.
                thisLoadTokenSource.Token.ThrowIfCancellationRequested();

                IsLoadingMap = true;
                // Runs before the new controller is created so the old controller is swapped out
                // and disposed first.
                OnBeforeLoadSelectedMap(thisLoadTokenSource.Token);

                MapController = MapControllerFactory.CreateController(SelectedMap);

                // Engine setup and the marker fetch run side by side; markers are added only after
                // both have finished.
                await Task.WhenAll(new List<Task>()
                {
                    MapController.Initialize(SelectedMap, MapSettings, thisLoadTokenSource.Token),
                    GetMarkers(thisLoadTokenSource.Token),
                });

                await LoadMarkers(thisLoadTokenSource.Token);
                await MapController.OnAfterMarkersLoaded();
                OnAfterLoadSelectedMap();
            }
            catch (OperationCanceledException)
            {
                Log.Info("Loading map canceled");
            }
            catch (Exception ex)
            {
                Log.Error("Error loading map", ex);
            }
            finally
            {
                // Only the newest load clears the flag, so a cancelled older load cannot hide the
                // busy state of the one now running.
                if (_loadTokenSource == thisLoadTokenSource)
                {
                    IsLoadingMap = false;
                }

                // Released on every path, including cancellation and errors, so later loads are
                // never blocked.
                _loadMapSemaphore.Release();
            }
        }

        protected virtual Task ExecuteDropCommand(DragEventArgs args)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// With no selected map, Markers is left empty and nothing is fetched.
        /// </summary>
        private async Task GetMarkers(CancellationToken cancelToken)
        {
            Markers.Clear();

            var selectedMap = SelectedMap;
            if (selectedMap == null) return;

            cancelToken.ThrowIfCancellationRequested();

            var markers = await selectedMap.DrawingActions.GetMarkers(cancelToken);

            Markers.AddRange(markers);
        }

        private async Task LoadMarkers(CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();

            foreach (var marker in Markers)
            {
                cancelToken.ThrowIfCancellationRequested();
                // Markers are added one at a time, with a cancellation check before each.
                await MapController.AddMarker(marker, true);
            }
        }

        protected virtual void OnBeforeLoadSelectedMap(CancellationToken cancellationToken)
        {
            LoadedMap = null;
            ClosePopups();
            Markers.Clear();
            // The old controller is kept so it can be disposed only after the property already
            // points at the null controller.
            var oldController = _mapController;
            MapController = new NullMapController();
            oldController?.Dispose();
        }

        protected virtual void OnAfterLoadSelectedMap()
        {
            LoadedMap = SelectedMap;
        }

        public void SelectMarker(MapMarkerModel marker)
        {
            if (marker == null) return;
            marker.IsSelected = true;
            // The returned task is not awaited; the selection flag is set at once and the view
            // updates later.
            MapController.UpdateMarker(marker);
            return;
        }

        public void UnselectMarker(MapMarkerModel marker)
        {
            if (marker == null) return;
            marker.IsSelected = false;
            MapController.UpdateMarker(marker);
            return;
        }

        /// <summary>
        /// Throws on a null list; unlike SelectMarker, it does not skip null items.
        /// </summary>
        public void SelectMarkers(List<MapMarkerModel> markers)
        {
            markers.ForEach(marker =>
            {
                marker.IsSelected = true;
                MapController.UpdateMarker(marker);
            });
        }

        /// <summary>
        /// Some map controllers will allow individual markers to remain selected between map
        /// drags or zooms. Call this method to deselect any selected markers.
        /// </summary>
        public virtual void ClearSelectionAndClosePopups()
        {
            if (Markers != null)
            {
                // Lazy query: each item is read before its flag is cleared, and the collection
                // itself is not changed.
                var selectedMarkers = Markers.Where(m => m.IsSelected);

                foreach (var selectedMarker in selectedMarkers)
                {
                    selectedMarker.IsSelected = false;
                    MapController.UpdateMarker(selectedMarker);
                }
            }

            ClosePopups();
        }

        protected virtual void ClosePopups() {}

        /// <summary>
        /// Given a bounding box, select any markers contained within that box.
        /// </summary>
        /// <param name="boundingBox"></param>
        internal void SelectMarkersWithinBoundingBox(Rect boundingBox)
        {
            // During a load the controller and markers are being replaced, so selection is
            // ignored.
            if (IsLoadingMap) //Nothing to do.
                return;

            var withinBox =  GetMarkersWithinBoundingBox(boundingBox);
            SelectMarkers(withinBox);
        }

        /// <summary>
        /// Finds map markers fully contained within the screen boundingBox
        /// </summary>
        /// <param name="boundingBox">Bounding box in screen/window coordinates to look for markers</param>
        /// <returns>List of MapMarkers contained fully (or partially if map doesn't translate screen extents correctly) in boundingBox. Empty if there are none.</returns>
        internal List<MapMarkerModel> GetMarkersWithinBoundingBox(Rect boundingBox)
        {
            var result = new List<MapMarkerModel>();

            if (IsLoadingMap) 
                return result;

            // A controller may return several map rectangles for one screen box; a marker is a
            // match if any of them contains it.
            var translatedBoundingBoxes = MapController.ToBoundingRectsInMapCoordinates(boundingBox);
            if (translatedBoundingBoxes.Count() == 0)
            {
                Log.Info($"No bounding boxes returned.");
                return result;
            }

            foreach (var bb in translatedBoundingBoxes)
                Log.Info($"Looking for markers in {bb}");

            bool predicate(MapMarkerModel mapMarker)
            {
                foreach (var bb in translatedBoundingBoxes) 
                    if(bb.Contains(mapMarker.Location)) 
                        return true;

                return false;      
            }

            // Markers flagged Removed are left out even when they lie inside the box.
            return Markers.Where(marker => !marker.Status.HasFlag(MapMarkerStatus.Removed) && predicate(marker)).ToList();
        }

        /// <summary>
        /// Finds any map marker at a specific screen/window point.
        /// </summary>
        /// <param name="position">position relative to the map control</param>
        /// <returns> Map marker if there is one at that point, else null.</returns>
        internal MapMarkerModel GetMarkerAtPosition(Point position)
        {
            if (IsLoadingMap)  //Nothing to do.
                return null;

            return MapController?.FindMarkerAtPointOnScreen(Markers,position);
        }

        /// <summary>
        /// Ranks the N cameras from closest to furthest from the center of the view and returns them.
        /// The first item in the list is the closest to the center of the view.
        /// </summary>
        /// <param name="returnLimit">the number of values to return</param>
        /// <returns>List of N map markers</returns>
        public List<MapMarkerModel> GetCamerasNearestToCenterOfView(int returnLimit)
        {
            // Returns null, not an empty list, while loading or when the view has no bounds;
            // callers must check for it.
            if (IsLoadingMap)  //Nothing to do.
                return null;

            var translatedBox = MapController?.GetMapViewBoundingBox();
            if (translatedBox is null)
                return null;

            var center = translatedBox?.GetCenter() ?? new Point();

            var markersNearCenter = Markers.Where((marker) => 
            {
                // Only markers tied to a data source with an id count, and only if they are inside
                // the current view and not flagged Removed.
                if (marker.RelatedResourceModel != null && marker.RelatedResourceModel.ResourceType == MapResourceType.DataSource && !marker.RelatedResourceModel.Id.IsNullOrEmpty() && !marker.Status.HasFlag(MapMarkerStatus.Removed))
                    return translatedBox?.Contains(marker.Location) ?? false;
                else
                    return false;
            })
            .OrderBy(marker => marker.Location.VectorTo(center).Length)//calculate distance from marker loc to center of view and then order 
            .Take(returnLimit > 0 ? returnLimit : Markers.Count); //take as many as required

            return markersNearCenter == null ? null : (new List<MapMarkerModel>(markersNearCenter));
        }

        /// <summary>
        /// Find a MapMarker at a specific position and return a tooltip model for it (or null)
        /// </summary>
        /// <param name="hoverPosition">Position in the map control.</param>
        /// <returns>Model that encapsulates hover info</returns>
        public INotifyPropertyChanged BuildTooltipModelForPosition(Point hoverPosition)
        {
            //make sure we're supposed to do this first 
            if (!_mapSettings.ShowHoverInfo)
                return null;

            var marker = GetMarkerAtPosition(hoverPosition);
            if (marker == null)
                return null; //nothing to hover over

            return _tooltipModelFactory.Get(marker);
        }

        public override void Cleanup()
        {
            _loadTokenSource?.Cancel();
            _loadTokenSource?.Dispose();
            _mapController?.Dispose();
            base.Cleanup();
        }

        private void OnApplicationExit(ApplicationExitMessage obj)
        {
            Cleanup();
            // The Oda service is static and shared, so it is disposed only at application exit,
            // not when a single view is cleaned up.
            OdaMapController.OdaService?.Dispose();
        }
    }
}
