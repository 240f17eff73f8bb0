using System.Linq;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// The workstation configuration checks the configured monitors before it opens the monitor
    /// configuration: no two monitors may share a monitor number or a decoder.
    /// </summary>
    public class MonitorCheckTests
    {
        /// <summary>
        /// The substitute repository hands the manager this collection, so Monitors keep the given
        /// order.
        /// </summary>
        private static MonitorConfigManager NewManager(params MonitorConfig[] monitors)
        {
            var collection = new MonitorConfigCollection();
            foreach (var monitor in monitors)
            {
                collection.Add(monitor);
            }
            var repository = Substitute.For<IMonitorConfigRepository>();
            repository.MonitorConfigCollection.Returns(collection);
            return new MonitorConfigManager(repository);
        }

        [Fact]
        public void MonitorsWithTheirOwnNumbersPass()
        {
            // The third monitor sets neither number nor decoder. Unset values do not count as
            // duplicates of each other.
            var manager = NewManager(new MonitorConfig { MonitorNumber = 1 }, new MonitorConfig { MonitorNumber = 2 }, new MonitorConfig());

            Assert.True(manager.VerifyMonitors(manager.Monitors.ToList()));
            Assert.All(manager.Monitors, m => Assert.False(m.HasNonUniqueId));
        }

        [Fact]
        public void ANumberOrDecoderUsedTwiceFailsAndMarksBothMonitors()
        {
            var first = new MonitorConfig { MonitorNumber = 3 };
            var second = new MonitorConfig { MonitorNumber = 3 };
            var other = new MonitorConfig { MonitorNumber = 4, DecoderId = "dec-1" };
            var sameDecoder = new MonitorConfig { DecoderId = "dec-1" };
            var manager = NewManager(first, second, other, sameDecoder, new MonitorConfig());

            Assert.False(manager.VerifyMonitors(manager.Monitors.ToList()));
            // Per monitor, in order: first and second share number 3, and other and sameDecoder
            // share "dec-1". The last sets nothing and stays unmarked.
            Assert.Equal(new[] { true, true, true, true, false }, manager.Monitors.Select(m => m.HasNonUniqueId).ToArray());
        }
    }
}
