/*
 * Code-behind for the add-preset dialog; it only loads the window's XAML-defined content.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Util;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
  /// <summary>
  /// Interaction logic for AddPresetWindow.xaml
  /// </summary>
  public partial class AddPresetWindow : Common.Dialogs.HighVisibilityDialog
  {
    public AddPresetWindow()
    {
      InitializeComponent();
    }
  }
}
