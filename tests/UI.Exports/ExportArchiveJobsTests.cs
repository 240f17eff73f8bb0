using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.UI.Playback;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Resources;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Exports
{
    /// <summary>
    /// The lists of the export archive and trash bin windows, loaded the way their view models load them
    /// (ExportArchiveWindowViewModel, ExportsTrashBinWindowViewModel build a ListCollectionView, which Mono lacks),
    /// from exports of the in-memory system's recordings (ds-1, recorded 2026-12-01 08:00 to 12:00 UTC).
    /// </summary>
    public class ExportArchiveJobsTests
    {
        private static readonly DateTime RecordedTime = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);

        private static async Task Load(ExportSerenityManager exports, ObservableCollection<ExportedDataSetModel> list, bool trashBin)
        {
            await new LoadExportArchiveListRequest(exports, new ThreadSafeListWrapper<ExportedDataSetModel>(list), trashBin).Execute();
        }

        [Fact]
        public async Task AnExportStarted_IsListedInTheArchive_AndAfterTrashingOnlyInTheTrashBin()
        {
            var security = await StandInSession.SignIn();
            var exports = new ExportSerenityManager(security, null, null, null);
            var archive = new ObservableCollection<ExportedDataSetModel>();
            var trashBin = new ObservableCollection<ExportedDataSetModel>();
            var request = new SerNewExport
            {
                SystemId = security.SerSystem.ID,
                Name = "Archive lobby",
                Format = "application/vnd.dranetia.mkvzip",
                Export_Clips = { new SerNewExportClip { Data_Source_ID = "ds-1", Start_Time = RecordedTime, End_Time = RecordedTime.AddMinutes(5) } },
            };

            Assert.Equal(AddExportResultType.Success, await exports.SendAddExportRequest(request, false));
            await Load(exports, archive, trashBin: false);
            var listed = Assert.Single(archive, e => e.Name == "Archive lobby");

            // A second load updates the row in place instead of adding it again.
            await Load(exports, archive, trashBin: false);
            Assert.Same(listed, Assert.Single(archive, e => e.Name == "Archive lobby"));

            await exports.TrashExportAsync(listed.Export);
            await Load(exports, archive, trashBin: false);
            await Load(exports, trashBin, trashBin: true);

            Assert.DoesNotContain(archive, e => e.Name == "Archive lobby");
            Assert.Single(trashBin, e => e.Name == "Archive lobby");

            Assert.True(await exports.DeleteExportAsync(listed.Export));
            await Load(exports, trashBin, trashBin: true);
            Assert.DoesNotContain(trashBin, e => e.Name == "Archive lobby");
        }

        [Fact]
        public async Task RetryingAnExport_KeepsItWhenRefused_AndReplacesItWhenAccepted()
        {
            var security = await StandInSession.SignIn();
            var exports = new ExportSerenityManager(security, null, null, null);
            var archive = new ObservableCollection<ExportedDataSetModel>();
            var request = PlaybackExportJobsTests.NewExport(security, "Retry lobby", RecordedTime, RecordedTime.AddMinutes(5));
            Assert.Equal(AddExportResultType.Success, await exports.SendAddExportRequest(request, false));
            await Load(exports, archive, trashBin: false);
            var original = Assert.Single(archive, e => e.Name == "Retry lobby");

            // The system now forces a password, which the retry does not carry, so it is refused.
            var system = SerServer.Find("127.0.0.1", 443);
            system.ExportForceProtectEnabled = true;
            try
            {
                Assert.False(await exports.RetryExportPlaylist(original));
            }
            finally
            {
                system.ExportForceProtectEnabled = false;
            }

            await Load(exports, archive, trashBin: false);
            Assert.Same(original, Assert.Single(archive, e => e.Name == "Retry lobby"));

            // Accepted, the retry replaces the old record.
            Assert.True(await exports.RetryExportPlaylist(original));
            await Load(exports, archive, trashBin: false);
            var retried = Assert.Single(archive, e => e.Name == "Retry lobby");
            Assert.NotSame(original, retried);
            Assert.True(await exports.DeleteExportAsync(retried.Export));
        }
    }
}
