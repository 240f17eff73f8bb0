using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Alerts.Helpers;
using Dranetia.Phoenix.UI.Alerts.Models;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Alerts
{
    /// <summary>
    /// Alert settings: the situation types of the in-memory system ("Motion" and "Camera offline")
    /// read into the alert configuration and the situation lists, the alarm sound saved for a
    /// situation type, and the timer that loops it.
    /// </summary>
    public class AlertConfigurationTests
    {
        [Fact]
        public async Task LoadConfig_HoldsTheSettingsOfEachSituationTypeOfTheSystem()
        {
            // Signs in with the default admin account.
            var system = (await StandInSession.SignIn()).SerSystem;

            var config = await AlertConfigurationModel.LoadConfig(system, new FileIO());

            // Sorted before comparing, since the order LoadConfig returns is not checked.
            Assert.Equal(new[] { "system/device_offline", "system/motion" }, config.SituationTypes.Select(s => s.SituationType).OrderBy(t => t));
            var offline = config.SituationTypes.Single(s => s.SituationType == "system/device_offline");
            Assert.Equal("Camera offline", offline.Name);
            // No sound has been saved for this type, so AudioFile is null.
            Assert.Null(offline.AudioFile);
        }

        private static ISerSystem SystemWithCameraSituations(string id, params string[] situationTypes)
        {
            var data = new SerSystemData { Id = id, Name = id };
            data.Users.Add(new SerUser { Name = "admin" });
            foreach (var type in situationTypes)
            {
                // Every camera situation uses data source "ds-1"; the name carries the system id,
                // which shows which system's entry is kept.
                data.Situations.Add(new SerSituation { Name = type + " on " + id, SituationType = type, SourceDeviceId = "ds-1" });
            }
            // Has no SourceDeviceId, so it must stay out of the camera list.
            data.Situations.Add(new SerSituation { Name = "Not a camera's", SituationType = "system/license" });
            return new InMemorySystem(data, data.Users[0], "localhost", false, "token");
        }

        [Fact]
        public async Task GetSituationsWithDataSourceId_ListsEachCameraSituationTypeOnceOverSystems()
        {
            var first = SystemWithCameraSituations("sys-1", "camera/motion", "camera/tamper");
            var second = SystemWithCameraSituations("sys-2", "camera/motion", "camera/blur");

            var situations = await SituationHelper.GetSituationsWithDataSourceId(new List<ISerSystem> { first, second }, false);

            // "camera/motion" is on both systems yet listed once.
            Assert.Equal(new[] { "camera/blur", "camera/motion", "camera/tamper" }, situations.Select(s => s.EventType).OrderBy(t => t));
            // The entry from the first system in the list is the one kept.
            Assert.Equal("camera/motion on sys-1", situations.Single(s => s.EventType == "camera/motion").Name);
        }

        [Fact]
        public void SaveAudio_WritesTheSoundUnderItsSituationType_AndRefusesAnUnknownContentType()
        {
            var bytes = new byte[] { 1, 2, 3 };

            var path = SituationHelper.SaveAudio(bytes, "audio/wav", "system/door_forced", new FileIO());

            // The name is the situation type with "/" dropped plus the extension for audio/wav:
            // "system/door_forced" gives "systemdoor_forced.wav" in the temp folder.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "systemdoor_forced.wav"), path);
            Assert.Equal(bytes, File.ReadAllBytes(path));
            // The time is found from the content type and situation type alone, without the saved
            // path.
            Assert.Equal(File.GetLastWriteTimeUtc(path), SituationHelper.GetAudioLastWriteTimeUtc("audio/wav", "system/door_forced"));
            File.Delete(path);

            // An unknown content type writes nothing and returns null.
            Assert.Null(SituationHelper.SaveAudio(bytes, "text/plain", "system/door_forced", new FileIO()));
            Assert.Null(SituationHelper.GetAudioLastWriteTimeUtc("text/plain", "system/door_forced"));
        }

        [Fact]
        public void ALoopTimerStartedAgainWhileItsTickIsPending_RingsOncePerInterval()
        {
            var scheduler = new HistoricalScheduler();
            // HistoricalScheduler moves time only through AdvanceBy, so the rings depend on no
            // wall clock.
            var timer = new KeyedTimer("alert-1", scheduler) { Interval = TimeSpan.FromSeconds(5) };
            var rings = 0;
            timer.Elapsed += (sender, e) => rings++;

            timer.Start();
            scheduler.AdvanceBy(TimeSpan.FromSeconds(2));
            // Started again 2 s into a 5 s interval, while the first tick is still pending; over
            // the 12 s in all exactly one ring is expected.
            timer.Start();
            scheduler.AdvanceBy(TimeSpan.FromSeconds(10));

            Assert.Equal(1, rings);
        }
    }
}
