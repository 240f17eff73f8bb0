/*
 * Builds and shows MessageBoxDialog for callers. ShowCustomMessage passes on the view model,
 * centres the dialog on the main window, blocks until it closes, and then runs AfterHideCallback
 * with parameter only if the accept button was pressed. MainWindowViewModel must be set first,
 * because the dialog's click handlers write to it.
 */
using System;
using System.Windows;

namespace BravaVia.Utilities
{
    public class MessageBoxModel 
    {
        public MainWindowViewModel MainWindowViewModel { get; set; }

        public MessageBoxModel() 
        {
        }

        public void ShowCustomMessage(string message, string buttonText, bool autoClose, string title, double width = 300, string button2Text = "", Action<string> AfterHideCallback = null, string parameter = null, bool retryButtonVisible=false)
        {
            // The view model is passed on so the buttons can record IXMERIARetryState. The dialog is
            // centred on the main window.
            var messageBox = new MessageBoxDialog(title, message, buttonText, autoClose, button2Text, retryButtonVisible)
            {
                MainWindowViewModel = this.MainWindowViewModel,
                Owner = MainWindow.mainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // ShowDialog returns only after the dialog closes, so UserClickedButton holds its
            // final value when it is read below.
            messageBox.ShowDialog();

            // Reject, retry, auto-close and closing the window through the frame all skip the
            // callback.
            if (null != AfterHideCallback && MessageBoxDialog.ButtonClicked.ButtonAccept == messageBox.UserClickedButton)
            {
                AfterHideCallback(parameter);
            }
        }
    }
}
