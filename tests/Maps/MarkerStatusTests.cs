using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Maps.Models;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class MarkerStatusTests
    {
        [Fact]
        public async Task UpdateFromSituation_ChangesTheIconOnlyForSituationsOfTheMarkersKind()
        {
            var markers = await (await new MapsData().Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions.GetMarkers(default);
            var door = markers[0];
            var alarm = markers[1];

            Assert.True(door.UpdateFromSituation("system/access_door_opened"));
            Assert.Equal("DoorWithReader-Open-Unselected", door.IconName.IconKey);
            // A situation of another kind returns false and leaves the icon as it was.
            Assert.False(door.UpdateFromSituation("system/motion"));

            // An alarm on an offline device keeps its offline icon; the alert shows once it is online.
            Assert.False(alarm.UpdateFromSituation("system/alarm_active"));
            // The device coming online while the alarm is still active brings out the alert.
            Assert.True(alarm.UpdateFromSituation("system/data_source_online"));
            Assert.Equal("FireAlarm-Alert-Unselected", alarm.IconName.IconKey);
            Assert.True(alarm.UpdateFromSituation("system/alarm_inactive"));
            Assert.Equal("FireAlarm-Online-Unselected", alarm.IconName.IconKey);
        }

        [Fact]
        public async Task UpdateFilter_HidesMarkersMatchingNeitherTextNorIds()
        {
            var markers = (await (await new MapsData().Drawing()).ToMapDrawingModel(new FileIO()).DrawingActions.GetMarkers(default)).ToList();

            // The return value tells whether the filter state changed. The door does not match
            // "smoke" and becomes hidden (true). The smoke alarm matches and stays shown (false).
            // The marker without a resource matches no id and becomes hidden (true).
            Assert.True(markers[0].UpdateFilter("smoke", new string[0]));
            Assert.False(markers[1].UpdateFilter("smoke", new string[0]));
            Assert.True(markers[2].UpdateFilter(null, new[] { "al-1" }));
            // With text and ids, matching either keeps the marker shown.
            Assert.True(markers[0].UpdateFilter("smoke", new[] { "AP-1" }));
            Assert.False(markers[0].IsFiltered);
        }
    }
}
