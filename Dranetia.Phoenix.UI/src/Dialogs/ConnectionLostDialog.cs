/*
 * A dialog that stays above other windows, built on a view model resolved from the locator. It
 * passes itself to that view model as its closeable, and it copies its own visibility into the
 * view model's IsActive flag on every change. The visibility listener is added in the constructor
 * and removed on Unloaded, so the two calls come as a pair.
 */
using System.ComponentModel;
using System.Windows;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Dialogs
{
    public class ConnectionLostDialog : ConfirmationDialog
    {
        public ConnectionLostDialog() : base(CommonViewModelLocator.Resolve<ConnectionLostDialogViewModel>())
        {
            Topmost = true;
            Unloaded += ConnectionLostDialog_Unloaded;
            DependencyPropertyDescriptor.FromProperty(IsVisibleProperty, typeof(ConnectionLostDialog))
                    .AddValueChanged(this, IsVisiblePropertyChanged);

            // Only a DataContext of the dialog's own view model type gets the back-reference. Any
            // other value leaves Closeable unset.
            if (DataContext is ConnectionLostDialogViewModel viewModel)
            {
                viewModel.Closeable = this;
            }
        }

        private void ConnectionLostDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            DependencyPropertyDescriptor.FromProperty(IsVisibleProperty, typeof(ConnectionLostDialog))
                    .RemoveValueChanged(this, IsVisiblePropertyChanged);
        }

        /// <summary>
        /// Runs for every IsVisible change while the listener is attached. This keeps IsActive true
        /// exactly while the dialog is shown.
        /// </summary>
        private void IsVisiblePropertyChanged(object sender, System.EventArgs e)
        {
            if (DataContext is ConnectionLostDialogViewModel viewModel)
            {
                viewModel.IsActive = IsVisible;
            }
        }
    }
}
