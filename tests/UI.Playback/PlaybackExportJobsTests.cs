using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using NodaTime;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    /// <summary>
    /// Playback of one cell through its playback manager down to the video stand-in, and exports of the in-memory
    /// system's recordings (camera "Lobby", ds-1, recorded 2026-12-01 08:00 to 12:00 and 12:30 to 12:45 UTC).
    /// </summary>
    public class PlaybackExportJobsTests
    {
        private static readonly DateTime RecordedTime = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A cell that shows one video; a video cell view model can't load under Mono.
        /// </summary>
        private sealed class VideoCell : ICanDoPlayback
        {
            public VideoCell(ITucsonController tucsonController)
            {
                TucsonController = tucsonController;
            }

            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

            public ITucsonController TucsonController { get; }
            public IPlaybackManager PlaybackManager { get; set; }
            public ISyncPlaybackManager SyncPlaybackManager => null;
            public IPlaybackManager GetCurrentPlaybackManager() => PlaybackManager;
            public IDataSourceViewModel DataSourceViewModel => null;
            public float GetFrameRate() => 30;
            public bool IsMaster => true;
            public bool IsLoading { get; set; }
            public int BufferingPercent => 100;
            public IDisposable StartStickyLoading() => System.Reactive.Disposables.Disposable.Empty;
            public bool IsPlaybackMode() => PlaybackManager?.CurrentVcrMode != VcrMode.Live;
            public void BackupSinglePlaybackState() { }
            public Task RestoreSinglePlaybackState() => Task.CompletedTask;
            public bool PlaybackPermission => true;
            public PipelineType StreamType => PipelineType.Playback;
            public void SetVideoPermissionNotification(VcrMode vcrMode) { }
            public void RefreshClips() { }
            public ISerPlaybackState CollaborativePlaybackState { get; set; }
            public bool IsInSyncGroup { get; set; }
            public IStreamErrorMessage StreamErrorMessage => null;
            public bool OnPerformingUserPlaybackAction(UserPlaybackAction action) => true;
            public void OnBlockedForRebufferingChanged() { }
            public string DataSourceID => "ds-1";
            public bool GetStreamingState() => true;
            public VideoAspectRatioMode VideoAspectRatio => default(VideoAspectRatioMode);
            public void Cleanup() { }
        }

        private static (VideoCell Cell, SingleCellPlaybackManager Manager) CreateLiveCell()
        {
            var tucson = new TucsonController(null, PlayParameter.CreateLivePlayParameter(0), null, null, null, null, SystemClock.Instance);
            var cell = new VideoCell(tucson);
            var manager = new SingleCellPlaybackManager(cell, new PlaybackScrubberBaseViewModel(new InlineDispatcher(), null, false), new SchedulerFactory());
            cell.PlaybackManager = manager;
            return (cell, manager);
        }

        internal static SerNewExport NewExport(ISecurityManager session, string name, DateTime start, DateTime end, string password = null)
        {
            return new SerNewExport
            {
                SystemId = session.SerSystem.ID,
                Name = name,
                Format = "application/vnd.dranetia.mkvzip",
                Protect = password,
                Export_Clips = { new SerNewExportClip { Data_Source_ID = "ds-1", Start_Time = start, End_Time = end } },
            };
        }

        [Fact]
        public async Task Playback_SeekAndPlayFast_DriveTheCellsVideo()
        {
            var (cell, manager) = CreateLiveCell();
            var playback = cell.TucsonController.PlaybackController;

            await manager.Seek(RecordedTime, autoGoLive: false);
            Assert.Equal(VcrMode.Playback, manager.CurrentVcrMode);
            Assert.Equal(Instant.FromDateTimeUtc(RecordedTime), playback.LastRequestedPlayParameter.Time);
            Assert.Equal(1.0, playback.LastRequestedPlayParameter.Speed);

            await manager.Play(4.0);
            Assert.Equal(4.0, manager.Speed);
            Assert.Equal(4.0, playback.LastRequestedPlayParameter.Speed);
            Assert.Equal(VcrMode.FastForward, manager.CurrentVcrMode);

            // (Pause resyncs through the cell's view model type, which can't load under Mono.)
        }

        [Fact]
        public async Task Playback_AtHalfSpeed_IsAForwardModeThatASavedStateRestores()
        {
            var (_, manager) = CreateLiveCell();
            await manager.Seek(RecordedTime, autoGoLive: false);
            await manager.Play(0.5);
            Assert.Equal(VcrMode.FastForward, manager.CurrentVcrMode);

            var (restoredCell, restored) = CreateLiveCell();
            Assert.True(await restored.RestorePlaybackState(manager.GetPlaybackState(), force: false));
            Assert.Equal(0.5, restoredCell.TucsonController.PlaybackController.LastRequestedPlayParameter.Speed);
        }

        [Fact]
        public async Task Playback_SeekToNow_GoesLiveInsteadOfPlayingBack()
        {
            var (cell, manager) = CreateLiveCell();
            await manager.Seek(RecordedTime, autoGoLive: false);

            await manager.Seek(DateTime.UtcNow);

            Assert.Equal(VcrMode.Live, manager.CurrentVcrMode);
            Assert.True(cell.TucsonController.PlaybackController.LastRequestedPlayParameter.IsLive());
        }

        [Fact]
        public void Investigation_ANewScopeWithThePositionInsideTheRange_IsAppliedAtOnce()
        {
            var manager = new InvestigationSyncPlaybackManager(new PlaybackScrubberBaseViewModel(new InlineDispatcher(), null, false), null, new SchedulerFactory());
            manager.Range = new DateTimeRange(RecordedTime.AddMinutes(-30), RecordedTime.AddMinutes(30));
            manager.Position = RecordedTime;
            Assert.Equal(VcrMode.Investigate, manager.CurrentVcrMode);

            manager.PlaybackScopeInMinutes = 10;

            Assert.Equal(new DateTimeRange(RecordedTime.AddMinutes(-5), RecordedTime.AddMinutes(5)), manager.Range);
        }

        [Fact]
        public async Task Export_CreatedFromRecordings_IsEstimatedListedTrashedRestoredAndDeleted()
        {
            var session = await StandInSession.SignIn();
            var exports = new ExportSerenityManager(session, null, null, new InlineDispatcher());
            var request = NewExport(session, "Lobby morning", RecordedTime, RecordedTime.AddMinutes(10), "secret");

            var estimate = await exports.GetExportEstimateRequestAsync(new SerEstimateExportRequest { Export_Clips = request.Export_Clips }, session.SerSystem.ID);
            Assert.Equal(600 * 256, estimate.Size);
            Assert.False(estimate.TooLarge);

            Assert.Equal(AddExportResultType.Success, await exports.SendAddExportRequest(request, false));
            var listed = (await exports.GetExportsAsync()).Single(e => e.Name == "Lobby morning");
            Assert.Equal("secret", await listed.Export.GetPassword());

            Assert.Equal(HttpStatusCode.NoContent, await exports.TrashExportAsync(listed.Export));
            Assert.DoesNotContain(await exports.GetExportsAsync(), e => e.Name == "Lobby morning");
            Assert.Contains(await exports.GetExportsAsync(trash: true), e => e.Name == "Lobby morning");

            Assert.True(await exports.RestoreExportAsync(listed.Export));
            Assert.True(await exports.DeleteExportAsync(listed.Export));
            Assert.DoesNotContain(await exports.GetExportsAsync(), e => e.Name == "Lobby morning");
        }

        [Fact]
        public async Task Export_IsWrittenToItsEnd_AndItsStreamIsThenReady()
        {
            var session = await StandInSession.SignIn();
            var exports = new ExportSerenityManager(session, null, null, new InlineDispatcher());
            // Four seconds of video (1 MB) take the system a tenth of a second to write.
            Assert.Equal(AddExportResultType.Success, await exports.SendAddExportRequest(NewExport(session, "Lobby glimpse", RecordedTime, RecordedTime.AddSeconds(4)), false));
            try
            {
                var listed = (await exports.GetExportsAsync()).Single(e => e.Name == "Lobby glimpse");
                var stream = await listed.Export.GetExportStream();
                Assert.Equal(ExportStreamStatus.NOT_PREPARED, stream.Status);
                Assert.True(await stream.PrepareExportStreamAsync());

                for (int poll = 0; poll < 40 && listed.Status != ExportStatus.Successful; poll++)
                {
                    await Task.Delay(50);
                    listed = (await exports.GetExportsAsync()).Single(e => e.Name == "Lobby glimpse");
                }

                Assert.Equal(ExportStatus.Successful, listed.Status);
                Assert.Equal(100, listed.PercentComplete);
                Assert.Equal(TimeSpan.Zero, listed.Remaining);
                Assert.Equal(listed.Initiated.AddSeconds(0.1), listed.Completed);
                Assert.Equal(ExportStreamStatus.READY, (await listed.Export.GetExportStream()).Status);
            }
            finally
            {
                await exports.DeleteExportAsync((await exports.GetExportsAsync()).Single(e => e.Name == "Lobby glimpse").Export);
            }
        }

        [Fact]
        public async Task Export_EndingBeforeItStartsOrWithoutClips_IsNotCreated()
        {
            var session = await StandInSession.SignIn();
            var exports = new ExportSerenityManager(session, null, null, new InlineDispatcher());
            var backwards = NewExport(session, "Backwards", RecordedTime, RecordedTime.AddMinutes(-10));
            var empty = NewExport(session, "Empty", RecordedTime, RecordedTime.AddMinutes(10));
            empty.Export_Clips.Clear();

            Assert.Equal(AddExportResultType.FailedToCreateExport, await exports.SendAddExportRequest(backwards, false));
            Assert.Equal(AddExportResultType.FailedToCreateExport, await exports.SendAddExportRequest(empty, false));
            Assert.DoesNotContain(await exports.GetExportsAsync(), e => e.Name == "Backwards" || e.Name == "Empty");
        }
    }
}
