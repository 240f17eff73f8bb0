using System;
using System.ComponentModel;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
  /// <summary>
  /// Interaction logic for AdminLoginWindow.xaml
  /// </summary>
  public partial class AdminLoginWindow : HighVisibilityDialog
  {
    public AdminLoginWindow()
    {
      // Sized to its content as a small fixed dialog, so maximize and minimize are turned off.
      IsWindowMaximizable = false;
      IsWindowMinimizable = false;
      InitializeComponent();
      // Focus is set through the dispatcher so it applies once the window is shown, not during
      // construction.
      usernameTextbox.DispatcherFocus(Dispatcher);
    }

    private AdminLoginWindowViewModel ViewModel
    {
      get { return DataContext as AdminLoginWindowViewModel; }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      if (ViewModel != null)
      {
        try
        {
          // Closing without signing in leaves the view model result false. The assignment can
          // throw InvalidOperationException, which is ignored so the window still closes.
          DialogResult = ViewModel.DialogResult;
        }
        catch (InvalidOperationException)
        {
          // There's a bug in Windows that sometimes throws an InvalidOperationException even though we're
          // only assigning a property.
        }
      }
      base.OnClosing(e);
    }
  }
}
