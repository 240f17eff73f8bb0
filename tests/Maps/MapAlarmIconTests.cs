using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Resources;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class MapAlarmIconTests
    {
        [Fact]
        public async Task AnAlarmActiveWhenTheMapLoadsLeavesItsAlertIconWhenItClears()
        {
            var data = new MapsData();
            // With an online device the active alarm shows Alert as soon as the map loads. In
            // plain MapsData the device is unknown, so the icon is Offline.
            data.System.AlarmInputs.Single().Device = new SerDevice { Id = "dev-1", Name = "Panel", State = "online" };
            var markers = await (await data.Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions.GetMarkers(default);
            var alarm = markers[1];

            Assert.Equal("FireAlarm-Alert-Unselected", alarm.IconName.IconKey);
            // True because the icon changed.
            Assert.True(alarm.UpdateFromSituation("system/alarm_inactive"));
            Assert.Equal("FireAlarm-Online-Unselected", alarm.IconName.IconKey);
        }
    }
}
