using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.Common.Util;
using System;
using Dranetia.Phoenix.Common.ViewModel;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    /// <summary>
    /// Menu item model specific for PTZ presets.
    /// </summary>
    public class PresetMenuItemModel : MenuItemModel<IPreset>
    {
        public PresetMenuItemModel(string header, bool isVisible, MenuItemGroup menuItemGroup, ICommand command,
            IPreset commandParameter, ICommand deleteCommand, bool canDelete, ICommand repositionPresetCommand, bool canExecuteRepositionPresetCommand, Func<bool> getIsVisible = null)
            : base(header, isVisible, menuItemGroup, command, commandParameter, false, getIsVisible)
        {
            DeleteItemCommand = deleteCommand;
            IsDeletable = canDelete;
            RepositionPresetCommand = repositionPresetCommand;
            CanExecuteRepositionPresetCommand = canExecuteRepositionPresetCommand;
        }

        /// <summary>
        /// Enable delete
        /// </summary>
        public bool IsDeletable
        {
            get => _isDeletable;
            set => Set(ref _isDeletable, value);
        }

        /// <summary>
        /// Gets command responsible for deleting ptz preset.
        /// </summary>
        public ICommand DeleteItemCommand { get; }

        /// <summary>
        /// Gets command responsible for repositioning the selected ptz preset.
        /// </summary>
        public ICommand RepositionPresetCommand { get; }

        /// <summary>
        /// Determines whether can execute repositioning the selected preset.
        /// </summary>
        public bool CanExecuteRepositionPresetCommand
        {
            get => _canExecuteRepositionPresetCommand;
            set => Set(ref _canExecuteRepositionPresetCommand, value);
        }

        private bool _isDeletable;
        private bool _canExecuteRepositionPresetCommand;
    }

    public class RotateSubMenuItemModel : MenuItemModel<VideoRotation>
    {
        public RotateSubMenuItemModel(ICellContextMenuHelper cellContextMenuHelper,
            string header, ICommand command, VideoRotation commandParameter, bool isVisible = true) : base(header, isVisible, MenuItemGroup.Core, command, commandParameter, isCheckable: true)
        {
            if (cellContextMenuHelper == null)
                throw new ArgumentNullException();

            CommandParameter = commandParameter;

            // Keeping the observer in a field ties its life to this item, so the check mark
            // follows rotation changes made elsewhere.
            _videoCellVmObserver = new PropertyObserver<ICellContextMenuHelper>(cellContextMenuHelper)
                .RegisterHandler(cell => cell.VideoRotation, cell =>
                {
                    UpdateIsChecked(cell.VideoRotation);
                });

            // Sets the initial check mark, because the observer reacts only to later changes.
            IsChecked = cellContextMenuHelper.VideoRotation == CommandParameter;
        }

        private void UpdateIsChecked(VideoRotation rotation)
        {
            if (rotation == CommandParameter)
            {
                IsChecked = true;
            }
            else
            {
                IsChecked = false;
            }
        }

        private readonly PropertyObserver<ICellContextMenuHelper> _videoCellVmObserver;
    }

    /// <summary>
    /// Menu item model for coping certain actions. It must be able to be assigned to the command parameter in XAML.
    /// </summary>
    /// <typeparam name="T">Type of action.</typeparam>
    public class MenuItemModel<T>: MenuItemModel, IMenuItemModel<T>
    {
        public MenuItemModel(string header, bool isVisible, MenuItemGroup menuItemGroup, ICommand command,
            T commandParameter, bool isCheckable = false, Func<bool> getIsVisible = null)
            : base(header, isVisible, menuItemGroup, command, isCheckable, getIsVisible)
        {
            CommandParameter = commandParameter;
        }

        public T CommandParameter
        {
            get => _commandParameter;
            set => Set(ref _commandParameter, value);
        }

        private T _commandParameter;
    }

    /// <summary>
    /// Separator menu item model type.
    /// </summary>
    public class SeparatorMenuItemModel : MenuItemModel
    {
        public SeparatorMenuItemModel(MenuItemGroup menuItemGroup, Func<bool> getVisibility = null)
            : base(menuItemGroup, getVisibility)
        {
            // No need for updates to be checked on separator as it does not need command to be enabled etc.
            IsEnabled = false;
        }
    }

    public class NoneMenuItemModel : MenuItemModel
    {
        public NoneMenuItemModel(string header, MenuItemGroup menuItemGroup, Func<bool> getVisibility = null)
            : base(header, true, menuItemGroup, new RelayCommand(() => { }, () => false),getIsVisible: getVisibility)
        {
            IsEnabled = false;
        }
    }
}
