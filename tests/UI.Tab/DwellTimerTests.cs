using System;
using System.Reactive.Concurrency;
using Dranetia.Phoenix.UI.Tab.TabMode;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// The dwell timer of a sequencing tab: after the dwell time it moves the sequence on, unless the sequence was
    /// stopped (the timer disposed) first.
    /// </summary>
    public class DwellTimerTests
    {
        [Fact]
        public void Elapsed_RunsTheActionOnceAfterTheDwellTime()
        {
            var scheduler = new HistoricalScheduler();
            var runs = 0;
            var timer = new DwellTimer(scheduler, TimeSpan.FromSeconds(5), t => runs++);

            scheduler.AdvanceBy(TimeSpan.FromSeconds(4));
            Assert.Equal(0, runs);
            Assert.False(timer.IsCompleted);

            scheduler.AdvanceBy(TimeSpan.FromSeconds(10));
            Assert.Equal(1, runs);
            Assert.True(timer.IsCompleted);
        }

        [Fact]
        public void Disposed_BeforeTheDwellTime_NeverRunsTheAction()
        {
            var scheduler = new HistoricalScheduler();
            var runs = 0;
            var timer = new DwellTimer(scheduler, TimeSpan.FromSeconds(5), t => runs++);

            timer.Dispose();
            scheduler.AdvanceBy(TimeSpan.FromSeconds(10));
            timer.Dispose();

            Assert.Equal(0, runs);
        }
    }
}
