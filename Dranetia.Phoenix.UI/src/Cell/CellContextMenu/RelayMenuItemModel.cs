/*
 * Context-menu entry for one relay output. It carries the relay to the generic base and builds a
 * sort key from the name, the action and the relay Id.
 */
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using System.Windows.Input;
using System.Windows;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.DataTypes.Overlays;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class RelayMenuItemModel : MenuItemModel<ISerRelayOutput>, SortableRelayMenuItem
    {
        public RelayMenuItemSortCriteria SortCriteria { get; private set; }
        /// <summary>
        /// Always starts visible with no visibility function. relay must not be null because its Id
        /// is read to build SortCriteria, which has a private setter and is only assigned here.
        /// </summary>
        public RelayMenuItemModel(string header, MenuItemGroup menuItemGroup, ICommand command, ISerRelayOutput relay, string name, string action) 
            : base(header, true, menuItemGroup, command, relay, false, null)
        {
            SortCriteria = new RelayMenuItemSortCriteria(name, action, relay.Id);
        }
    }
}
