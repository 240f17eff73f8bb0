using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Serenity.Resources;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// The side panel a map cell opens for a door marker commands the door on the system.
    /// </summary>
    public class MapCellDoorPanelTests
    {
        [Fact]
        public async Task TheDoorPanelUnlocksAndLocksTheDoor()
        {
            var door = new SerAccessPoint { ID = "ap-1", Name = "Front door", State = DeviceState.Online, Status = { AccessStatus.LOCKED } };
            var panel = new AccessPointDetailsViewModel(door, new SerDevice(), null, null);

            await ((IAsyncCommand)panel.UnlockCommand).ExecuteAsync();
            Assert.Equal(new[] { AccessStatus.UNLOCKED }, door.Status);

            await ((IAsyncCommand)panel.LockCommand).ExecuteAsync();
            Assert.Equal(new[] { AccessStatus.LOCKED }, door.Status);
            Assert.False(panel.IsBusy);
        }
    }
}
