using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.UI.Prime.MapList;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// The map list over the system of the data file (127.0.0.1, admin/admin123): its map
    /// "Ground floor" holds one camera.
    /// </summary>
    public class MapListTests
    {
        [Fact]
        public async Task ListsTheMapsOfTheConnectedSystemsWithTheirCameraCount()
        {
            var repository = (await StandInSession.SignIn()).Repository;

            using (var maps = new GlobalMapList(repository, new FileIO()))
            {
                Assert.True(await maps.InitialLoadTask);

                var map = maps.Maps.Single(m => m.ID == "map-1");
                Assert.Equal("Ground floor", map.Name);
                Assert.Equal(1, map.NumberOfCameras);
            }
        }
    }
}
