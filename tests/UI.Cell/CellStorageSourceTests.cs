using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// The storage a cell is given decides which streams of its camera it plays: a cell set to a camera of the
    /// in-memory system ("Lobby", ds-1) with the storage the client gives it finds that camera's streams. A data
    /// source hands out WPF images, which Mono cannot load, so this runs where WPF is installed.
    /// </summary>
    public class CellStorageSourceTests
    {
        [WpfFact]
        public async Task ACellSetToACamera_PlaysTheCamerasStreamsFromTheStorageItIsGiven()
        {
            var repository = new SerRepository(new SerenityConnectionStore(new SerClientFactory()));
            var system = await repository.ConnectionStore.AddConnection(
                new SystemModel { Address = "127.0.0.1", Port = 443, UseSsl = true, Username = "admin", Password = "admin123" }, false);
            var session = Substitute.For<ISecurityManager>();
            session.Repository.Returns(repository);
            session.SerSystem.Returns(system);
            var configuration = Substitute.For<IConfigurationProvider>();
            configuration.GetSystemConfiguration(Arg.Any<string>()).Returns(new SystemConfigurationModel());
            var cellInfo = new SerCell();
            cellInfo.ResetVideoInfo("ds-1");

            var cell = new CellDataSourceHelper(configuration, session, null);
            await cell.SetUpDataSource(cellInfo.DataSourceID, VideoQuality.High, cellInfo.DataStorageSource);

            Assert.Equal("rtsp://127.0.0.11:554/stream1", cell.PrimaryDataInterface.EndPoint);
        }
    }
}
