/*
 * Confirmation dialog view model that shows the shared-display login failure title and text.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// ViewModel for SharedDisplayLoginFailureDialog.xaml
    /// </summary>
    public class SharedDisplayLoginFailureDialogViewModel : ConfirmationDialogViewModel
    {
        /// <summary>
        /// constructor 
        /// </summary>
        /// <param name="loginManager"></param>
        public SharedDisplayLoginFailureDialogViewModel(ILoginManager loginManager)
            : base(PhoenixStrings.SharedDisplayLoginFailedDialogTitle, PhoenixStrings.SharedDisplayLoginFailedDialogText)
        {
            // The dialog gets a single Cancel button. Its command is ExecuteCancelButton, whose
            // body is empty, so pressing it runs no action of its own here.
            SetButtons(new DialogButtonModel(PhoenixStrings.CancelButton, new RelayCommand(ExecuteCancelButton), null));
        }

        /// <summary>
        /// Execute Cancel command
        /// </summary>
        private void ExecuteCancelButton()
        {
        }
    }
}
