using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Resources.Custom;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class DrawingActionsTests
    {
        [Fact]
        public async Task GetMarkers_GivesEachMarkerItsResourceAndStatusIcon()
        {
            // Markers come back in the order they are stored on the floor plan.
            var markers = await (await new MapsData().Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions.GetMarkers(CancellationToken.None);

            // Keys read kind, status and selection. The alarm is active but shows Offline because
            // the system holds no device for it. The marker without a resource gets Unknown.
            Assert.Equal(new[] { "DoorWithReader-Locked-Unselected", "FireAlarm-Offline-Unselected", "Unknown-Unselected" },
                markers.Select(m => m.IconName.IconKey));
            var door = markers[0];
            Assert.Equal(new Point(0.25, 0.5), door.Location);
            Assert.Equal(90f, door.Angle);
            Assert.Equal(MapMarkerStatus.Unmodified, door.Status);
            Assert.Equal("Front door", door.RelatedResourceModel.Name);
            Assert.Equal(MapResourceType.AccessPoint, door.RelatedResourceModel.ResourceType);
            Assert.Equal("Smoke", markers[1].RelatedResourceModel.Name);
            Assert.Null(markers[2].RelatedResourceModel);
            // An already cancelled token gives an empty list rather than an exception.
            Assert.Empty(await (await new MapsData().Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions.GetMarkers(new CancellationToken(true)));
        }

        [Fact]
        public async Task GetImage_DownloadsOncePerVersionOfTheDrawing()
        {
            var data = new MapsData();
            // A fresh id keeps this test's cached image files apart from those of other tests and
            // earlier runs.
            data.FloorPlan.ID = "map-" + Guid.NewGuid().ToString("N");
            data.FloorPlan.ImageType = DrawingImageType.PNG;
            data.FloorPlan.ImageData = new byte[] { 1, 2, 3 };
            data.FloorPlan.LastModified = new DateTime(2026, 1, 2, 3, 4, 5);
            var actions = (await data.Drawing(data.FloorPlan.ID)).ToMapDrawingModel(new FileIO()).DrawingActions;

            string first = await actions.GetImage(CancellationToken.None);
            // The bytes change but LastModified does not, so the second fetch must return the same
            // cached file with the old bytes.
            data.FloorPlan.ImageData = new byte[] { 4, 5, 6 };
            string cached = await actions.GetImage(CancellationToken.None);
            // Only a new LastModified counts as a new version and triggers a download.
            data.FloorPlan.LastModified = data.FloorPlan.LastModified.Value.AddMinutes(1);
            string newVersion = await actions.GetImage(CancellationToken.None);

            Assert.Equal(first, cached);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(cached));
            Assert.NotEqual(first, newVersion);
            Assert.Equal(new byte[] { 4, 5, 6 }, File.ReadAllBytes(newVersion));
            // An already cancelled token gives null instead of a path.
            Assert.Null(await actions.GetImage(new CancellationToken(true)));
        }

        [Fact]
        public async Task SetImage_FromAFileThatDoesNotExist_FailsAndKeepsTheImage()
        {
            var data = new MapsData();
            data.FloorPlan.ImageData = new byte[] { 1 };
            var actions = (await data.Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions;

            // A random name in the temp folder gives a path that does not exist.
            bool saved = await actions.SetImage(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png"), DrawingImageType.PNG);

            Assert.False(saved);
            Assert.Equal(new byte[] { 1 }, data.FloorPlan.ImageData);
            // JPG is the type MapsData sets; the PNG asked for in the failed call must not be
            // applied.
            Assert.Equal(DrawingImageType.JPG, data.FloorPlan.ImageType);
        }

        [Fact]
        public async Task AddUpdateAndDeleteMarker_KeepTheServersMarkersInStep()
        {
            var data = new MapsData();
            var actions = (await data.Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions;
            // "local-1" is a client-side id; once the marker is added, it must carry the id the
            // server gave it.
            var marker = new MapMarkerModel(new Point(0.1, 0.2), "local-1", new RelatedResourceModel("map-2", MapResourceType.Drawing)) { Angle = 45 };

            Assert.True(await actions.AddMarker(marker));
            var added = data.FloorPlan.Markers.Last();
            Assert.Equal(added.Id, marker.Id);
            Assert.NotEqual("local-1", marker.Id);
            // The resource type is stored on the server as the enum's name.
            Assert.Equal("Drawing", added.ResourceRef.Type);
            Assert.Equal("map-2", added.ResourceRef.Id);
            Assert.Equal(45f, added.Direction);

            marker.Angle = 180;
            Assert.True(await actions.UpdateMarker(marker));
            Assert.Equal(180f, added.Direction);

            Assert.True(await actions.DeleteMarker(marker));
            Assert.DoesNotContain(added, data.FloorPlan.Markers);
            // A marker that is already gone cannot be updated, but counts as deleted.
            Assert.False(await actions.UpdateMarker(marker));
            Assert.True(await actions.DeleteMarker(marker));
        }

        [Fact]
        public async Task DefaultSettings_OnlyValuesStoredOnTheDrawingOverrideTheLocalOnes()
        {
            var data = new MapsData();
            // Only MarkerSize is stored on the drawing, so the other values keep their local
            // settings.
            data.FloorPlan.MarkerSize = 60;
            var actions = (await data.Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions;
            var settings = new SerMapSettings { ShowCameraNumbers = false, CameraNumberColor = 0xFF0000FF };

            actions.PopulateDefaultSettings(settings);
            Assert.Equal(60, settings.MarkerSize);
            Assert.False(settings.ShowCameraNumbers);
            Assert.Equal(0xFF0000FFu, settings.CameraNumberColor);

            // Saving writes every setting back, including those that came from the local side,
            // such as the default BackgroundColor.
            Assert.True(await actions.UpdateDefaultSettings(settings));
            Assert.Equal(false, data.FloorPlan.ShowCameraNumbers);
            Assert.Equal(0xFF0000FFu, data.FloorPlan.CameraNumberColor);
            Assert.Equal(settings.BackgroundColor, data.FloorPlan.BackgroundColor);
        }

        [Fact]
        public async Task UpdateDrawingName_RenamesTheDrawingOnTheServer()
        {
            var data = new MapsData();
            var model = (await data.Drawing()).ToMapDrawingModel(new FileIO());

            model.Name = "Ground floor";
            Assert.True(model.IsDirty);
            Assert.True(await model.DrawingActions.UpdateDrawingName(model.Name));
            // A successful update alone leaves IsDirty set; it clears only after
            // OnDrawingNameSaved.
            model.OnDrawingNameSaved();

            Assert.Equal("Ground floor", data.FloorPlan.Name);
            Assert.False(model.IsDirty);
        }
    }
}
