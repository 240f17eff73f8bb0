/*
 * Context-menu item whose IsChecked tracks the helper's ShowVideoStatsOverlay flag. The value is
 * seeded in the constructor and then updated by a property observer.
 */
using System;
using System.Windows.Input;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.Common.Util;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    public class VideoStatsMenuItemModel : MenuItemModel
    {
        private readonly PropertyObserver<ICellContextMenuHelper> _videoCellVmObserver;

        /// <summary>
        /// Always visible with no visibility function. It passes staysOpenOnClick as false by name,
        /// so the base parameters not given here keep their defaults. A null helper throws
        /// ArgumentNullException.
        /// </summary>
        public VideoStatsMenuItemModel(ICellContextMenuHelper cellContextMenuHelper, string header, ICommand command) : base(header, true,
            MenuItemGroup.Core, command, staysOpenOnClick: false)
        {
            if (cellContextMenuHelper == null)
            {
                throw new ArgumentNullException();
            }

            _videoCellVmObserver =
                new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                    .RegisterHandler(cellVm => cellVm.ShowVideoStatsOverlay,
                        vm => IsChecked = vm.ShowVideoStatsOverlay);
            IsChecked = cellContextMenuHelper.ShowVideoStatsOverlay;
        }
    }
}
