using System;
using System.Windows;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Services.ModalDialog
{
    public class ModalDialogService : IModalDialogService
    {
        public bool? ShowModalDialog(Window window)
        {
            // Wired before ShowDialog, which blocks until the window closes.
            CloseOnRequest(window, window.DataContext);
            return window.ShowDialog();
        }

        public System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.CommonDialog dialog)
        {
            return dialog.ShowDialog();
        }

        public bool? ShowModalDialog<T>(object viewModel, Window owner = null, WindowStartupLocation? startupLocation = null) where T : Window
        {
            // T needs a public parameterless constructor, or this throws.
            var window = Activator.CreateInstance<T>();
            if (startupLocation.HasValue)
            {
                window.WindowStartupLocation = startupLocation.Value;
            }
            if (viewModel != null)
            {
                window.DataContext = viewModel;
            }
            if (owner != null)
            {
                window.Owner = owner;
            }
            // Only the given view model is wired; a data context the window set itself isn't.
            CloseOnRequest(window, viewModel);
            return window.ShowDialog();
        }

        /// <summary>
        /// A view model that asks to close closes its window, unless the window closed itself already.
        /// </summary>
        private static void CloseOnRequest(Window window, object viewModel)
        {
            if (viewModel is IRequestClose requestClose)
            {
                // Runs on the window's dispatcher; the request may come from another thread.
                EventHandler close = (s, e) => window.Dispatcher.Invoke(() =>
                {
                    if (window.IsVisible)
                    {
                        window.Close();
                    }
                });
                requestClose.RequestClose += close;
                // Unsubscribed on close so the view model stops holding the window.
                window.Closed += (s, e) => requestClose.RequestClose -= close;
            }
        }
    }
}
