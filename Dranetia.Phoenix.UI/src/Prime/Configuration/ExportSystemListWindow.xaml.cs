using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
  public partial class ExportSystemListWindow : HighVisibilityDialog
  {
    public ExportSystemListWindow()
    {
      InitializeComponent();
    }

    private ExportSystemListWindowViewModel ViewModel
    {
      get { return DataContext as ExportSystemListWindowViewModel; }
    }

    /// <summary>
    /// Passes the view model's result to the window as it closes, so the caller of ShowDialog sees
    /// true only after a successful export.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      if (ViewModel != null)
      {
        try
        {
          // Setting DialogResult here can throw InvalidOperationException; the close still goes
          // ahead without it.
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
