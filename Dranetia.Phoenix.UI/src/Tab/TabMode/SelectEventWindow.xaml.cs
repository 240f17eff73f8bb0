/*
 * Code-behind for an event selection dialog that keeps checkbox clicks to two states and lets
 * Escape clear a filter box.
 */
using Dranetia.Phoenix.Common.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>
  /// Interaction logic for SelectEventWindow.xaml
  /// </summary>
  public partial class SelectEventWindow : HighVisibilityDialog
  {
    public SelectEventWindow()
    {
      InitializeComponent();
    }

    private void CheckBox_Click(object sender, RoutedEventArgs e)
    {
      var source = e.Source as CheckBox;
      // A click that moves a three-state checkbox to null is forced back to unchecked.
      if (!source.IsChecked.HasValue)
      {
        source.IsChecked = false;
      }
    }
    private void FilterTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Escape empties the filter box, and marking the event handled stops it from bubbling
      // further.
      if (e.Key == Key.Escape)
      {
        (sender as TextBox)?.Clear();
        e.Handled = true;
      }
    }
  }
}
