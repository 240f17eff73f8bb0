using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.Tests.Maps
{
    /// <summary>
    /// An in-memory system holding a floor plan with a door, a fire alarm whose device the system
    /// does not hold, and a marker with no resource; its drawings are read as the client reads them.
    /// </summary>
    internal class MapsData
    {
        public SerSystemData System { get; } = new SerSystemData { Id = "sys-maps", Name = "Maps" };

        public SerDrawing FloorPlan { get; }

        public MapsData()
        {
            System.AccessPoints.Add(new SerAccessPoint
            {
                ID = "ap-1",
                Name = "Front door",
                AccessType = AccessPointType.ACCESS_POINT_TYPE_DOOR_WITH_READER,
                State = DeviceState.Online,
                Status = { AccessStatus.LOCKED }
            });
            System.AlarmInputs.Add(new SerAlarmInput { ID = "al-1", Name = "Smoke", AlarmType = AlarmInputType.Fire, State = AlarmState.Active });
            FloorPlan = new SerDrawing { ID = "map-1", Name = "Floor 1", Provider = "", ImageType = DrawingImageType.JPG };
            FloorPlan.Markers.Add(new SerMarker { Id = "mk-1", X = 0.25f, Y = 0.5f, Direction = 90, ResourceRef = new SerResourceRef("ap-1", "AccessPoint") });
            FloorPlan.Markers.Add(new SerMarker { Id = "mk-2", X = 0.75f, Y = 0.5f, ResourceRef = new SerResourceRef("al-1", "AlarmInput") });
            FloorPlan.Markers.Add(new SerMarker { Id = "mk-3", X = 0.5f, Y = 0.9f });
            System.Drawings.Add(FloorPlan);
        }

        /// <summary>
        /// The drawing with the given id as the system hands it to the client.
        /// </summary>
        public async Task<ISerDrawing> Drawing(string id = "map-1")
        {
            var system = new InMemorySystem(System, new SerUser { Name = "admin" }, "localhost", false, "token");
            return (await system.GetDrawingsAsync()).Single(d => d.ID == id);
        }
    }
}
