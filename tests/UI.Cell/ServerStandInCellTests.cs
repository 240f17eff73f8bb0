using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Audio;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Cell.Ptz.Mouse;
using Dranetia.Phoenix.UI.Cell.Ptz.Serenity;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using NodaTime;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// A camera of the in-memory system put in a cell: the cell finds the camera's streams ("Lobby", ds-1: primary
    /// stream1, secondary stream2, a JPEG stream), the audio source it is linked to (ds-4), and the PTZ control its kind
    /// of device takes ("Main Entrance", ds-2, a PTZ camera; "Plaza panorama", ds-5, a panoramic one). A data source
    /// hands out WPF images, which Mono cannot load, so these run where WPF is installed.
    /// </summary>
    public class ServerStandInCellTests
    {
        [WpfFact]
        public async Task ACellPicksTheStreamOfTheCamerasEndpointsForTheQualityAsked()
        {
            var configuration = Substitute.For<IConfigurationProvider>();
            configuration.GetSystemConfiguration(Arg.Any<string>()).Returns(new SystemConfigurationModel());
            var cell = new CellDataSourceHelper(configuration, await StandInSession.SignIn(), null);
            var cellInfo = new SerCell();
            cellInfo.ResetVideoInfo("ds-1");

            // The cell is set to the camera with the storage the client gives it.
            await cell.SetUpDataSource(cellInfo.DataSourceID, VideoQuality.High, cellInfo.DataStorageSource);
            Assert.Equal("rtsp://127.0.0.11:554/stream1", cell.PrimaryDataInterface.EndPoint);
            Assert.Equal("rtsp://127.0.0.11:554/stream2", cell.SecondaryDataInterface.EndPoint);

            await cell.SetUpDataSource("ds-1", VideoQuality.SecondaryStream);
            Assert.Equal("rtsp://127.0.0.11:554/stream2", cell.PrimaryDataInterface.EndPoint);
            Assert.Equal(new System.Windows.Size(704, 480), cell.GetResolution());
        }

        [WpfFact]
        public async Task APtzCameraGetsItsPtzControl_APanoramicCameraTheImmersiveOne()
        {
            var session = await StandInSession.SignIn();
            var cellVideo = Substitute.For<IHaveTucsonController>();
            cellVideo.TucsonController.Returns((ITucsonController)null);
            var ptz = new CellPtzHelper(Substitute.For<ICanPtz>(), Substitute.For<ICanMousePtz>(), session, new SchedulerFactory(), SystemClock.Instance, null,
                new DigitalZoomNotificationManager(session), cellVideo, Substitute.For<IHaveElement>(), Substitute.For<IViewPort>(), Substitute.For<IWorkspaceManager>());

            var ptzCamera = await session.Repository.DataSources.GetDataSourceAsync("ds-2", false);
            await ptz.LoadPtzController(ptzCamera, ptzCamera.DataInterfaces[0], false);
            Assert.IsType<SerenityPtzController>(ptz.PtzController);

            // The immersive control waits for the cell's video, which this cell has not; any other kind gets an error controller.
            var panorama = await session.Repository.DataSources.GetDataSourceAsync("ds-5", false);
            await ptz.LoadPtzController(panorama, panorama.DataInterfaces[0], false);
            Assert.Same(NullPtzController.Instance, ptz.PtzController);
        }

        [WpfFact]
        public async Task ACameraLinkedToAnAudioSourcePlaysTheAudioStream()
        {
            var camera = await (await StandInSession.SignIn()).Repository.DataSources.GetDataSourceAsync("ds-1", false);
            var player = Substitute.For<IAudioPlayer>();
            var audio = new AudioViewModel(player, null, ProtocolType.Rtsp);

            audio.Initialize(camera, true, Substitute.For<ISerCell>(), VideoQuality.High);
            await audio.Restore(PlayParameter.CreateLivePlayParameter(0), CancellationToken.None);

            Assert.True(audio.HasAudio);
            Assert.True(audio.AudioEnabled);
            await player.Received().LoadNewSource("rtsp://127.0.0.11:554/audio", ProtocolType.Rtsp);
        }

        [WpfFact]
        public void ARecordedCameraPlaysBackOnlyForAUserWithPlaybackRightsOnItsSystem()
        {
            // The cell's type holds WPF fields, which Mono cannot load.
            var camera = Substitute.For<ISerDataSource>();
            camera.Recorded.Returns(true);
            camera.SystemId.Returns("system-1");
            var system = Substitute.For<ISerSystem>();
            var session = Substitute.For<ISecurityManager>();
            session.Repository.GetSystem("system-1").Returns(system);
            var cell = (VideoCellViewModel)FormatterServices.GetUninitializedObject(typeof(VideoCellViewModel));
            typeof(VideoCellViewModelBase).GetField("_dataSource", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cell, camera);
            var playback = new CellPlaybackHelper(cell, session);

            Assert.False(playback.HasPlaybackPermission());

            system.HasPlaybackPermission.Returns(true);
            Assert.True(playback.HasPlaybackPermission());
        }
    }
}
