/*
 * Sets out the cell's right-click menu view model, which builds the menu and can refresh or hide
 * its PTZ part separately from the rest of the menu. It also exposes the open state, the time the
 * PTZ menu last closed, and a rotate command. Cleanup lets its owner release it.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces
{
    public interface ICellContextMenuViewModel
    {
        Task BuildContextMenu();

        Task UpdatePtzContextMenu();

        void HidePtzContextMenu();

        void PTZContextMenuInPlayback(bool value);

        bool CellContextMenuOpen { get; }

        void Cleanup();

        /// <summary>
        /// Binds the menu to a data source and to the cell helper it reads overlay toggles and PTZ
        /// status from.
        /// </summary>
        void Initialize(ISerDataSource dataSource, ICellContextMenuHelper cellContextMenuHelper);

        DateTime LastPtzContextMenuClose { get; }

        RelayCommand<VideoRotation> RotateCommand { get; }
    }
}
