using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Maps.ViewModels;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Resources.Custom;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class VxMapViewModelTests
    {
        private static VxMapViewModel NewViewModel()
        {
            // A new Messenger instead of the shared default keeps messages from crossing between
            // tests.
            return new VxMapViewModel(null, new Messenger()) { MapSettings = new SerMapSettings() };
        }

        [WpfFact]
        public async Task LoadSelectedMap_ShowsTheDrawingsMarkersWithStatusIcons()
        {
            var data = new MapsData();
            // A PTZ data source gives a Ptz icon, and its Number reaches the marker's resource
            // model.
            data.System.DataSources.Add(new SerDataSource { ID = "ds-1", Name = "Lobby", Number = 12, IsPTZ = true });
            data.FloorPlan.Markers.Add(new SerMarker { Id = "mk-4", X = 0.1f, Y = 0.1f, ResourceRef = new SerResourceRef("ds-1", "DataSource") });
            var vm = NewViewModel();
            vm.SelectedMap = (await data.Drawing()).ToMapDrawingModel(new FileIO());

            await vm.LoadSelectedMap();

            // A raster map gets no engine from the factory, so the do-nothing controller is kept.
            Assert.IsType<NullMapController>(vm.MapController);
            Assert.Same(vm.SelectedMap, vm.LoadedMap);
            Assert.False(vm.IsLoadingMap);
            Assert.Equal(new[] { "DoorWithReader-Locked-Unselected", "FireAlarm-Offline-Unselected", "Unknown-Unselected", "Ptz-Online-Unselected" },
                vm.Markers.Select(m => m.IconName.IconKey));
            Assert.Equal(12, vm.Markers[3].RelatedResourceModel.Number);
            var door = vm.Markers[0];
            Assert.Equal(new Point(0.25, 0.5), door.Location);
            Assert.Equal(90f, door.Angle);
            Assert.Equal(MapMarkerStatus.Unmodified, door.Status);
            Assert.Equal("Front door", door.RelatedResourceModel.Name);
            Assert.Equal(MapResourceType.AccessPoint, door.RelatedResourceModel.ResourceType);
            Assert.Null(vm.Markers[2].RelatedResourceModel);
        }

        [WpfFact]
        public async Task LoadSelectedMap_ANewerLoadCancelsTheOneWaitingBeforeIt()
        {
            var vm = NewViewModel();
            var slow = new BlockingDrawingActions();
            // The empty provider keeps this map on the do-nothing controller as well.
            vm.SelectedMap = new MapDrawingModel("map-slow", "Slow", "", Serenity.Enums.DrawingImageType.JPG, slow);
            var first = vm.LoadSelectedMap();
            // Waits until the first load is inside GetMarkers, so the second load starts while the
            // first is still waiting.
            await slow.Started.Task;

            var floorPlan = (await new MapsData().Drawing()).ToMapDrawingModel(new FileIO());
            vm.SelectedMap = floorPlan;
            var second = vm.LoadSelectedMap();
            // Released only after the second load has begun. The first load's single marker must
            // then not replace the result of the later load.
            slow.Release.SetResult(true);
            await Task.WhenAll(first, second);

            Assert.Same(floorPlan, vm.LoadedMap);
            // Three markers are the floor plan's, not the one from the blocked load.
            Assert.Equal(3, vm.Markers.Count);
            Assert.False(vm.IsLoadingMap);
        }

        [WpfFact]
        public async Task SelectAndDragMarker_ChangesItsIconAndSavesTheNewPlace()
        {
            var data = new MapsData();
            var vm = NewViewModel();
            vm.SelectedMap = (await data.Drawing()).ToMapDrawingModel(new FileIO());
            await vm.LoadSelectedMap();
            var door = vm.Markers[0];

            vm.SelectMarker(door);
            Assert.Equal("DoorWithReader-Locked-Selected", door.IconName.IconKey);

            // Moves by an offset: 0.25 + 0.1 = 0.35 and 0.5 - 0.25 = 0.25.
            door.Move(new Vector(0.1, -0.25));
            Assert.True(door.IsDirty);
            // Moving only marks the marker dirty; the position reaches the server through
            // UpdateMarker.
            Assert.True(await vm.SelectedMap.DrawingActions.UpdateMarker(door));
            // Compared to three decimals, because float arithmetic may not give 0.35 exactly.
            Assert.Equal(0.35f, data.FloorPlan.Markers[0].X, 3);
            Assert.Equal(0.25f, data.FloorPlan.Markers[0].Y, 3);

            vm.ClearSelectionAndClosePopups();
            Assert.DoesNotContain(vm.Markers, m => m.IsSelected);
            Assert.Equal("DoorWithReader-Locked-Unselected", door.IconName.IconKey);
        }

        [WpfFact]
        public async Task SelectMarkersWithinBoundingBox_SelectsNothingWhileTheMapHasNoEngine()
        {
            var vm = NewViewModel();
            vm.SelectedMap = (await new MapsData().Drawing()).ToMapDrawingModel(new FileIO());
            await vm.LoadSelectedMap();

            // The rectangle covers every marker, so any selection at all would show the engine
            // taking part.
            vm.SelectMarkersWithinBoundingBox(new Rect(0, 0, 10000, 10000));

            Assert.DoesNotContain(vm.Markers, m => m.IsSelected);
            Assert.Null(vm.GetCamerasNearestToCenterOfView(5));
        }

        /// <summary>
        /// Drawing actions whose marker fetch waits until released.
        /// </summary>
        private class BlockingDrawingActions : IDrawingActions
        {
            public TaskCompletionSource<bool> Started { get; } = new TaskCompletionSource<bool>();
            public TaskCompletionSource<bool> Release { get; } = new TaskCompletionSource<bool>();

            public async Task<System.Collections.Generic.IList<MapMarkerModel>> GetMarkers(CancellationToken cancellationToken)
            {
                // Tells the test that the fetch has begun, before blocking on Release.
                Started.TrySetResult(true);
                await Release.Task;
                return new[] { new MapMarkerModel(new Point(1, 1), "slow-marker") };
            }

            /// <summary>
            /// Everything except GetMarkers does nothing or reports failure.
            /// </summary>
            public Task<string> GetImage(CancellationToken cancellationToken) => Task.FromResult<string>(null);
            public Task<bool> SetImage(string fileName, Serenity.Enums.DrawingImageType imageType) => Task.FromResult(false);
            public Task<bool> Save() => Task.FromResult(false);
            public Task Refresh() => Task.CompletedTask;
            public Task<bool> Delete() => Task.FromResult(false);
            public Task<bool> UpdateDrawingName(string name) => Task.FromResult(false);
            public Task<bool> AddMarker(MapMarkerModel marker) => Task.FromResult(false);
            public Task<bool> UpdateMarker(MapMarkerModel updated) => Task.FromResult(false);
            public Task<bool> DeleteMarker(MapMarkerModel deleted) => Task.FromResult(false);
            public Task<bool> UpdateDefaultSettings(Serenity.Interfaces.Custom.ISerMapSettings mapSettings) => Task.FromResult(false);
            public void PopulateDefaultSettings(Serenity.Interfaces.Custom.ISerMapSettings serMapSettings) { }
        }
    }
}
