/*
 * Hosts a set of popup menu items and keeps track of which one is active or open. The control owns
 * an observable collection of PopupMenuItem objects and renumbers them whenever that collection
 * changes. It exposes one command whose parameter is the item acted on: executing it toggles that
 * item and deactivates the rest. CloseAllMenu closes every item that opts in through
 * CloseWithOtherMenus, and the popup placement is a dependency property that defaults to Bottom.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Command;

namespace Dranetia.Phoenix.UI.Core.Components.PopupMenu
{
    public class PopupMenuControl : ContentControl
    {
        public static readonly DependencyProperty PopupMenuItemsProperty;
        public static readonly DependencyProperty PopupMenuPlacementProperty;

        static PopupMenuControl()
        {
            PopupMenuItemsProperty = DependencyProperty.Register(nameof(PopupMenuItems), typeof(ObservableCollection<PopupMenuItem>),
                typeof(PopupMenuControl));

            PopupMenuPlacementProperty = DependencyProperty.Register(nameof(PopupMenuPlacement),
                typeof(PlacementMode), typeof(PopupMenuControl), new UIPropertyMetadata(PlacementMode.Bottom));

            // Makes WPF look up the default style keyed by this type, so the control's look comes
            // from a theme style for PopupMenuControl rather than ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupMenuControl),
                new FrameworkPropertyMetadata(typeof(PopupMenuControl)));
        }

        public PopupMenuControl()
        {
            // Each instance gets its own collection here, since a collection given as a default in
            // property metadata would be shared by all instances. Only this collection is
            // subscribed, so renumbering follows changes to it and not to a collection assigned
            // later through the setter.
            PopupMenuItems = new ObservableCollection<PopupMenuItem>();
            PopupMenuItems.CollectionChanged += PopupMenuItems_CollectionChanged;
        }

        private void PopupMenuItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Walks the items in order, giving each its position and flagging only the final one.
            // With three items they get Index 0, 1 and 2, and only the third gets IsLastItem true;
            // an empty collection leaves nothing to update.
            int index = 0;
            int count = PopupMenuItems.Count - 1;
            foreach (var items in PopupMenuItems)
            {
                items.Index = index;

                if (index == count)
                {
                    items.IsLastItem = true;
                }
                else
                {
                    items.IsLastItem = false;
                }

                index++;
            }
        }

        public ObservableCollection<PopupMenuItem> PopupMenuItems
        {
            get => (ObservableCollection<PopupMenuItem>)GetValue(PopupMenuItemsProperty);
            set => SetValue(PopupMenuItemsProperty, value);
        }

        public PlacementMode PopupMenuPlacement
        {
            get => (PlacementMode)GetValue(PopupMenuPlacementProperty);
            set => SetValue(PopupMenuPlacementProperty, value);
        }

        public bool IsMenuOpen
        {
            // Computed on each read rather than stored: true as soon as any item has IsOpen set,
            // and false for an empty collection.
            get
            {
                foreach (var item in PopupMenuItems)
                {
                    if (item.IsOpen)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private RelayCommand<PopupMenuItem> _menuCommand;

        public RelayCommand<PopupMenuItem> MenuCommand
        {
            get
            {
                // Created on first read and cached, so every later read returns the same command
                // instance.
                return _menuCommand ?? (_menuCommand = new RelayCommand<PopupMenuItem>(MenuExecuted));
            }
        }

        /// <summary>
        /// An inactive item is opened, then its active flag is flipped after all other items are
        /// deactivated. Clicking an inactive item sets IsOpen true and makes it active; clicking it
        /// again only makes it inactive and leaves IsOpen as it was. Other items lose their active
        /// flag, but their IsOpen is not touched here.
        /// </summary>
        private void MenuExecuted(PopupMenuItem obj)
        {
            if (!obj.IsMenuItemActive)
            {
                obj.IsOpen = true;
            }

            foreach (var menuItem in PopupMenuItems)
            {
                if (!menuItem.Equals(obj))
                {
                    menuItem.IsMenuItemActive = false;
                }
            }

            obj.IsMenuItemActive = !obj.IsMenuItemActive;
        }
        /// <summary>
        /// Items with CloseWithOtherMenus false are skipped and keep both their open and active
        /// state.
        /// </summary>
        public void CloseAllMenu()
        {
            foreach (var menuItem in PopupMenuItems)
            {
                if (menuItem.CloseWithOtherMenus)
                {
                    menuItem.IsMenuItemActive = false;
                    menuItem.IsOpen = false;
                }
            }
        }
    }
}
