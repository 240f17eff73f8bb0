using Dranetia.Phoenix.Common.Dialogs;
using System;

namespace Dranetia.Phoenix.UI.Dialogs
{
    public class ProgressDialogViewModel : DialogViewModelBase
    {
        public ProgressDialogViewModel()
        {
            // The default width matches the titled constructor, so both produce the same layout.
            DialogWidth = 500;
        }

        public ProgressDialogViewModel(string dialogTitle, string dialogText)
        {
            DialogWidth = 500;
            DialogTitle = dialogTitle;
            DialogText = dialogText;
        }

        /// <summary>
        /// Event to request a close
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Close the dialog
        /// </summary>
        public void Close()
        {
            // Only raises CloseRequested; the window must subscribe for anything to close.
            OnCloseRequested();
        }

        /// <summary>
        /// Notifies that a close was requested and will trigger this event through the event handler
        /// </summary>
        private void OnCloseRequested()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
