/*
 * Hosts the custom field dialog and, as it closes, copies the view model's DialogResult into the
 * window's own so the ShowDialog caller receives it.
 */
using System.ComponentModel;
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    public partial class AddCustomFieldWindow : HighVisibilityDialog
    {
        public AddCustomFieldWindow()
        {
            InitializeComponent();
        }

        private AddCustomFieldWindowViewModel ViewModel
        {
            get { return DataContext as AddCustomFieldWindowViewModel; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                try
                {
                    // WPF throws InvalidOperationException when DialogResult is set on a window
                    // not shown as a modal dialog; the close then goes ahead without it.
                    DialogResult = ViewModel.DialogResult;
                }
                catch (System.InvalidOperationException)
                {
                    //We can get exceptions from DialogResult.
                }
            }

            base.OnClosing(e);
        }
    }
}
