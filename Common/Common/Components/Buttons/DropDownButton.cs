using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// A button that opens <see cref="DropDownContextMenu"/> below itself when clicked.
    /// </summary>
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownContextMenuProperty = DependencyProperty.Register(
            "DropDownContextMenu", typeof(ContextMenu), typeof(DropDownButton), new FrameworkPropertyMetadata(null));

        public ContextMenu DropDownContextMenu
        {
            get { return (ContextMenu)GetValue(DropDownContextMenuProperty); }
            set { SetValue(DropDownContextMenuProperty, value); }
        }

        protected override void OnClick()
        {
            // base.OnClick flips IsChecked first, so the checks below see the new state.
            base.OnClick();
            var menu = DropDownContextMenu;
            // Without a menu the button is unchecked again, so it never stays pressed.
            if (menu == null)
            {
                IsChecked = false;
                return;
            }

            if (IsChecked == true)
            {
                menu.PlacementTarget = this;
                menu.Placement = PlacementMode.Bottom;
                // Removing the handler before adding it keeps a single subscription however often
                // the menu opens.
                menu.Closed -= DropDownContextMenu_Closed;
                menu.Closed += DropDownContextMenu_Closed;
                menu.IsOpen = true;
            }
            else
            {
                menu.IsOpen = false;
            }
        }

        /// <summary>
        /// The menu can close without a click on the button, so closing it unchecks the button.
        /// </summary>
        private void DropDownContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            IsChecked = false;
        }
    }
}
