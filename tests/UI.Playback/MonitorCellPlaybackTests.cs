using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Playback.Managers;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Playback
{
    /// <summary>
    /// Playback of a monitor wall's cells, which the system plays from the time and speed a client saves; monitor 1
    /// of the in-memory system has cells 1 and 2.
    /// </summary>
    public class MonitorCellPlaybackTests
    {
        [Fact]
        public async Task PausingACell_StopsItWhereItsOwnPlaybackHasGot_WhenAnotherCellWasSavedSince()
        {
            var session = await StandInSession.SignIn();
            var start = DateTime.UtcNow.AddHours(-1);
            var first = new MonitorCellPlaybackManager(session, new MonitorCellModel { MonitorId = "mon-1", Index = 0, Time = start, Speed = 1 });
            var second = new MonitorCellPlaybackManager(session, new MonitorCellModel { MonitorId = "mon-1", Index = 1, Time = start, Speed = 1 });

            await first.JumpToTime(start);
            await Task.Delay(TimeSpan.FromSeconds(1));
            await second.JumpToTime(start);
            await first.Pause();

            var cell = (await session.SerSystem.GetSerMonitorAsync("mon-1")).Cells.Single(c => c.Index == 1);
            Assert.Equal(0, cell.Speed);
            Assert.InRange(cell.Time.Value, start.AddSeconds(0.9), start.AddSeconds(5));
        }
    }
}
