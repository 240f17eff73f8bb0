/*
 * Defines a tree of context menu items. Each item holds display state, a command and a group tag,
 * and can own child items that are added or removed through the item. The generic form adds a
 * typed command parameter. Items are disposable, so whoever removes them from a menu must dispose
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces
{
    /// <summary>
    /// Group tags let menu code treat core, PTZ, mapping, static, sequence and relay entries as
    /// separate blocks.
    /// </summary>
    public enum MenuItemGroup { Core, Ptz, Mapping, Static, Sequence, Relay }

    /// <summary>
    /// Relay menu items that carry a sort key, which lets them be ordered within their group.
    /// </summary>
    public interface SortableRelayMenuItem
    {
        RelayMenuItemSortCriteria SortCriteria { get; }
    }

    public interface IMenuItemModel : IDisposable
    {
        bool IsEnabled { get; set; }
        string Header { get; set; }
        bool IsVisible { get; set; }
        bool IsCheckable { get; set; }
        bool IsChecked { get; set; }
        bool HasChildren { get; }
        ICommand MenuItemCommand { get; set; }
        MenuItemGroup MenuItemGroup { get; set; }

        void RemoveSubMenuItem(IMenuItemModel menuItem);
        void RemoveAllSubMenuItems();
        void AddSubMenuItem(IMenuItemModel menuItem);
        void UpdateCollection();
        bool HasChildrenOfType<T>();
        IEnumerable<IMenuItemModel> GetSubMenuItem();
        void UpdateVisibility();
        /// <summary>
        /// Delegates that work out visibility and checked state when invoked, as opposed to the
        /// stored IsVisible and IsChecked values.
        /// </summary>
        Func<bool> GetIsVisible { get; }
        Func<bool> GetIsChecked { get; }
    }

    /// <summary>
    /// Adds a CommandParameter typed to T, so commands do not need to cast their argument.
    /// </summary>
    public interface IMenuItemModel<T>: IMenuItemModel
    {
        T CommandParameter { get; set; }
    }
}
