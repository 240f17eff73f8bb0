/*
 * Code-behind for the popup list of predefined grid layouts. A mouse-up or the Enter key on the
 * list chooses the selected layout, which is passed with ParentTab to the view model's
 * HandleLayoutChanged, and ClosePopup is raised afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Tab.Toolbar
{
    /// <summary>
    /// Interaction logic for TabGridLayoutsView.xaml
    /// </summary>
    public partial class TabGridLayoutsView
    {
        /// <summary>
        /// Dependency property, so the owning tab can be bound from XAML; SelectItem passes it to
        /// the view model.
        /// </summary>
        public static readonly DependencyProperty ParentTabProperty = DependencyProperty.Register("ParentTab", typeof(TabViewModel), typeof(TabGridLayoutsView));
        public event EventHandler ClosePopup;
        public TabViewModel ParentTab
        {
            get { return (TabViewModel)GetValue(ParentTabProperty);}
            set { SetValue(ParentTabProperty, value);}
        }

        public TabGridLayoutsView()
        {
            InitializeComponent();
            Loaded += TabGridLayoutsView_Loaded;
            Unloaded += TabGridLayoutsView_Unloaded;
        }

        private void TabGridLayoutsView_Loaded(object sender, RoutedEventArgs e)
        {
            //Don't want anything silly to be highlighted in the list when we load
            layoutsListBox.SelectedItem = null;
        }

        private void TabGridLayoutsView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void layoutsListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelectItem(true);
        }
        
        private void layoutsListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SelectItem(false);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The keyboard path always applies the selected layout. The mouse path applies it only if
        /// the pointer is still over that item's container, so releasing the button elsewhere does
        /// nothing. ClosePopup fires in every case, even when nothing is selected.
        /// </summary>
        private void SelectItem(bool mouseClick)
        {
            if (layoutsListBox.SelectedItem is TabDefinitionModel tabDefinitionModel)
            {
                // Only execute the command if it came from a Keyboard
                // OR
                // If the mouse was up on the item.
                bool isClick = !mouseClick;
                if (mouseClick)
                {
                    if ((layoutsListBox.ItemContainerGenerator.ContainerFromItem(tabDefinitionModel) is ListBoxItem item) && item.IsMouseOver)
                        isClick = true;
                }
                if (isClick)
                {
                    // Execute the command
                    if (DataContext is TabGridLayoutsViewModel ctx)
                        ctx.HandleLayoutChanged(tabDefinitionModel, ParentTab).RunAsync();
                }
            }

            ClosePopup?.Invoke(this, EventArgs.Empty);
        }
    }
}
