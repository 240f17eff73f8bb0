/*
 * Context-menu item that mirrors the helper's ShowLatencyMeasurementTool flag in IsChecked. The
 * initial value is read in the constructor, and a property observer updates it afterwards. False
 * is passed for staysOpenOnClick, so choosing the item closes the menu.
 */
using System;
using System.Windows.Input;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.Common.Util;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class LatencyMeasurementMenuItemModel : MenuItemModel
    {
        private readonly PropertyObserver<ICellContextMenuHelper> _videoCellVmObserver;

        public LatencyMeasurementMenuItemModel(ICellContextMenuHelper cellContextMenuHelper, string header, Func<bool> isVisible, ICommand command) : 
            base(header, isVisible(), MenuItemGroup.Core, command, true, isVisible, false)
        {
            // A null helper throws before any observer is created.
            if (cellContextMenuHelper == null)
            {
                throw new ArgumentNullException();
            }
           
            _videoCellVmObserver =
                new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                    .RegisterHandler(cellVm => cellVm.ShowLatencyMeasurementTool,
                        vm => IsChecked = vm.ShowLatencyMeasurementTool);

            IsChecked = cellContextMenuHelper.ShowLatencyMeasurementTool;
        }
    }
}
