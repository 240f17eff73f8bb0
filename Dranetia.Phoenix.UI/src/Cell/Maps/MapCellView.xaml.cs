/*
 * Code-behind for a map cell. It wires the XAML dialog container into the cell, blocks
 * double-clicks over its drawing and settings controls, and reloads the map when the user picks a
 * drawing from the combo box.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Events;

namespace Dranetia.Phoenix.UI.Cell.Maps
{
    /// <summary>
    /// Interaction logic for MapCellView.xaml
    /// </summary>
    public partial class MapCellView
    {
        public MapCellView()
        {
            InitializeComponent();
            // Hands the XAML element assignDataSourceContainer to the CellCallUpDialogContainer
            // property.
            CellCallUpDialogContainer = assignDataSourceContainer;
            this.PreviewMouseDoubleClick += MapCellView_PreviewMouseDoubleClick;

        }

        private void MapCellView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks over the drawings combo box or settings button, or any double-click
            // while the settings button is disabled, are marked handled; all others pass on.
            if (DrawingsComboBox.IsMouseOver || SettingsButton.IsMouseOver || !SettingsButton.IsEnabled)
            {
                e.Handled = true;
            }
        }

        private async void DrawingsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes made while the drop-down is closed, such as programmatic ones, do
            // not load a map.
            if(DrawingsComboBox.IsDropDownOpen)
            {
                try
                {
                    if (DataContext is MapCellViewModel mapCell)
                    {
                        // User has actively changed the map, load it up
                      await mapCell.MapViewModel.LoadSelectedMap();
                    }
                }
                catch (Exception exception)
                {
                    // Catching here keeps a failed load from escaping this async void handler.
                    Log.Error("Error loading map", exception);
                }
            }
        }
    }
}
