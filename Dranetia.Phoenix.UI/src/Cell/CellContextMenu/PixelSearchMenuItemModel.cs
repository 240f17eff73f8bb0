/*
 * Pixel-search entry type, which MenuItemTemplateSelector maps to PixelSearchMenuItemTemplate; it
 * adds no state of its own.
 */
using System;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class PixelSearchMenuItemModel : MenuItemModel
    {
        /// <summary>
        /// Passes false for staysOpenOnClick, so choosing the item closes the menu.
        /// </summary>
        public PixelSearchMenuItemModel(string header, bool isVisible, MenuItemGroup menuItemGroup, ICommand command, Func<bool> getIsVisible): base(header, isVisible, menuItemGroup, command, false, getIsVisible, false)
        {
        }

        public PixelSearchMenuItemModel(MenuItemGroup menuItemGroup, Func<bool> getIsVisible) : base(menuItemGroup, getIsVisible)
        {
        }
    }
}
