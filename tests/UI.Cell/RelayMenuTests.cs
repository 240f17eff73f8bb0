using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.UI.Cell.CellContextMenu;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Serenity.Interfaces;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// Relays from a cell's context menu: the entries of a camera's relays are ordered the way the cell's menu orders
    /// them, by relay name in natural order (then by relay id), each relay's activate and deactivate entries together.
    /// </summary>
    public class RelayMenuTests
    {
        private sealed class Relay : ISerRelayOutput
        {
            public Relay(string id, string name)
            {
                Id = id;
                Name = name;
            }

            public string Id { get; }

            public string Name { get; }

            public Task<bool> ActivateRelayAsync() => Task.FromResult(true);

            public Task<bool> DeactivateRelayAsync() => Task.FromResult(true);
        }

        private static RelayMenuItemModel Entry(ISerRelayOutput relay, string action)
        {
            return new RelayMenuItemModel($"{action} \"{relay.Name}\"", MenuItemGroup.Relay, null, relay, relay.Name, action);
        }

        [Fact]
        public void RelayEntriesAreOrderedByNameInNaturalOrderWithTheirActionsTogether()
        {
            var relay10 = new Relay("r-10", "Relay 10");
            var relay2 = new Relay("r-2", "Relay 2");
            var gateB = new Relay("b", "Gate");
            var gateA = new Relay("a", "Gate");
            var entries = new[]
            {
                Entry(relay10, "Deactivate"), Entry(relay10, "Activate"),
                Entry(gateB, "Activate"), Entry(relay2, "Deactivate"),
                Entry(gateA, "Activate"), Entry(relay2, "Activate")
            };

            // As the cell's context menu orders its relay entries.
            var ordered = entries.OrderBy(r => r, new SortableRelayMenuItemComparer())
                .ThenBy(r => r.SortCriteria.Action, new StringNaturalComparer())
                .Select(r => r.Header)
                .ToList();

            Assert.Equal(new[]
            {
                "Activate \"Gate\"", "Activate \"Gate\"",
                "Activate \"Relay 2\"", "Deactivate \"Relay 2\"",
                "Activate \"Relay 10\"", "Deactivate \"Relay 10\""
            }, ordered);
            Assert.Equal("a", entries.OrderBy(r => r, new SortableRelayMenuItemComparer()).First().CommandParameter.Id);
        }
    }
}
