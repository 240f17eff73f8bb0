/*
 * Holds the state of one cell context-menu entry (header, visibility, check and enabled flags,
 * command and group) as observable properties that raise change notifications through Set. A
 * synchronized list of child entries makes the entries a tree. The add, remove, clear, snapshot
 * and type-check methods lock the list's SynchronizeRoot before touching it. UpdateCollection
 * walks the tree from this node down, re-evaluating each eligible node's visibility before
 * recursing into its children. UpdateVisibility refreshes only this node.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    /// <summary>
    /// Base menu item model.
    /// </summary>
    public class MenuItemModel: SeObservableObject, IMenuItemModel, IDisposable
    {
        public string Header
        {
            get => _header;
            set => Set(ref _header, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => Set(ref _isVisible, value);
        }

        public bool IsCheckable
        {
            get => _isCheckable;
            set => Set(ref _isCheckable, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set => Set(ref _isChecked, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        public bool StaysOpenOnClick
        {
            get => _staysOpenOnClick;
            set => Set(ref _staysOpenOnClick, value);
        }

        public bool HasChildren => SubMenuItems.Count > 0;

        /// <summary>
        /// Check if <see cref="SubMenuItems"/> has instances of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type of items to look for in <see cref="SubMenuItems"/>.</typeparam>
        /// <returns><c>true</c> if <see cref="SubMenuItems"/> has instances of type <typeparamref name="T"/>; otherwise, <c>false</c>.</returns>
        public bool HasChildrenOfType<T>()
        {
            // Locking keeps a concurrent Add, Remove or Clear from changing the list in the middle
            // of the scan.
            lock (SubMenuItems.SynchronizeRoot)
            {
                return SubMenuItems.Any(x => x is T);
            }
        }

        public ICommand MenuItemCommand { get; set; }

        public MenuItemGroup MenuItemGroup
        {
            get => _menuItemGroup;
            set => Set(ref _menuItemGroup, value);
        }

        /// <summary>
        /// collection of submenu items
        /// </summary>
        public SynchronizedObservableCollection<IMenuItemModel> SubMenuItems { get; }

        public Func<bool> GetIsVisible => _getIsVisible;

        public Func<bool> GetIsChecked { get; private set; }

        /// <summary>
        /// IsVisible starts from the isVisible argument and follows the stored delegate only after
        /// UpdateCollection or UpdateVisibility runs. IsEnabled is not a parameter and stays at its
        /// initial true.
        /// </summary>
        public MenuItemModel(string header, bool isVisible, MenuItemGroup menuItemGroup, ICommand command = null, bool isCheckable = false, Func<bool> getIsVisible = null, bool staysOpenOnClick = false, Func<bool> getIsChecked = null)
        {
            _getIsVisible = getIsVisible;
            Header = header;
            IsVisible = isVisible;
            MenuItemCommand = command;
            MenuItemGroup = menuItemGroup;
            IsCheckable = isCheckable;
            SubMenuItems = new SynchronizedObservableCollection<IMenuItemModel>();
            StaysOpenOnClick = staysOpenOnClick;
            GetIsChecked = getIsChecked;
        }

        /// <summary>
        /// The entry starts hidden with an empty header and no command, so UpdateCollection
        /// re-evaluates it only once it has children or is a separator.
        /// </summary>
        public MenuItemModel(MenuItemGroup menuItemGroup, Func<bool> getVisibility = null)
            : this("", false, menuItemGroup, null, false, getVisibility)
        {
        }

        public void AddSubMenuItem(IMenuItemModel subMenuItem)
        {
            lock (SubMenuItems.SynchronizeRoot)
            {
                SubMenuItems.Add(subMenuItem);
            }
        }

        public void UpdateCollection()
        {
            // Entries with no children, no command and that are not separators keep their current
            // IsVisible. For the others, a missing delegate yields true; for example, an item with
            // a command, built hidden and without getIsVisible, becomes visible.
            if (SubMenuItems.Count > 0 || MenuItemCommand != null || this is SeparatorMenuItemModel)
            {
                IsVisible = GetIsVisible?.Invoke() ?? true;
            }

            // Children are refreshed depth-first while this node's lock is held, and each child
            // locks its own list in turn.
            lock (SubMenuItems.SynchronizeRoot)
            {
                foreach (var item in SubMenuItems)
                {
                    item.UpdateCollection();
                }
            }
         }

        public void RemoveSubMenuItem(IMenuItemModel subMenuItem)
        {
            lock (SubMenuItems.SynchronizeRoot)
            {
                SubMenuItems.Remove(subMenuItem);
            }
        }

        public IEnumerable<IMenuItemModel> GetSubMenuItem()
        {
            lock (SubMenuItems.SynchronizeRoot)
            {
                // The copy is taken under the lock, so callers can enumerate it after the lock is
                // released even while the list keeps changing.
                return SubMenuItems.ToList();
            }
        }

        public void RemoveAllSubMenuItems()
        {
            lock (SubMenuItems.SynchronizeRoot)
            {
                SubMenuItems.Clear();
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Unlike UpdateCollection, with no delegate IsVisible stays as it is rather than becoming
        /// true, and children are not visited.
        /// </summary>
        public void UpdateVisibility()
        {
            IsVisible = _getIsVisible?.Invoke() ?? IsVisible;
        }

        private readonly Func<bool> _getIsVisible;
        private string _header;
        private bool _isVisible;
        private bool _isCheckable;
        private bool _isChecked;
        private MenuItemGroup _menuItemGroup;
        private bool _staysOpenOnClick;
        private bool _isEnabled = true;
    }
}
