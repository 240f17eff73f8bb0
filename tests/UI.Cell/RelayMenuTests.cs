using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Analytics;
using Dranetia.Phoenix.UI.Cell.CellContextMenu;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Resources;
using NSubstitute;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// Relays from a cell's context menu: the relays of the in-memory system's camera "Main Entrance" (ds-2, device
    /// dev-2: "Gate", "Door 10", "Door 2"), fetched as the cell fetches them, are listed the way the cell's menu orders
    /// them, by relay name in natural order, each relay's activate and deactivate entries together, and an entry
    /// switches its relay. The menu's view model holds WPF commands and a data source hands out WPF images, which Mono
    /// cannot load, so this runs where WPF is installed.
    /// </summary>
    public class RelayMenuTests
    {
        [WpfFact]
        public async Task RelayEntriesAreOrderedByNameInNaturalOrderAndSwitchTheirRelay()
        {
            var session = await StandInSession.SignIn();
            var camera = await session.Repository.DataSources.GetDataSourceAsync("ds-2", false);
            var cell = Substitute.For<IHaveAuxAndRelays>();
            cell.Get().Returns(_ => new AuxAndRelayCommandRequest().Send(camera));
            var menu = new CellContextMenuViewModel(Substitute.For<ISendToHelper>(), session,
                Substitute.For<IDispatcher>(), Substitute.For<ICanPtz>(), Substitute.For<IGlobalWindowManager>(), Substitute.For<IWorkspaceManager>(),
                Substitute.For<ICellPlaybackHelper>(), Substitute.For<IDranetiaToolsManager>(), cell, Substitute.For<ICellAdvancedAnalyticsSupport>());
            menu.Initialize(camera, Substitute.For<ICellContextMenuHelper>());

            await menu.BuildContextMenu();

            var relayMenu = menu.MenuItems.Single(m => m.MenuItemGroup == MenuItemGroup.Relay && m.HasChildren);
            var entries = relayMenu.GetSubMenuItem().OfType<RelayMenuItemModel>().ToList();
            Assert.Equal(new[] { "Door 2", "Door 2", "Door 10", "Door 10", "Gate", "Gate" }, entries.Select(e => e.SortCriteria.Name));
            Assert.Equal(Enumerable.Repeat(new[] { PhoenixStrings.ActivateRelayText, PhoenixStrings.DeactivateRelayText }, 3).SelectMany(a => a),
                entries.Select(e => e.SortCriteria.Action));

            var gate = (SerRelayOutput)entries[4].CommandParameter;
            entries[4].MenuItemCommand.Execute(gate);
            Assert.True(gate.Active);
            entries[5].MenuItemCommand.Execute(gate);
            Assert.False(gate.Active);
        }
    }
}
