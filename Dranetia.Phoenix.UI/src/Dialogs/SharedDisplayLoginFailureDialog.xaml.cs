using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Displays when logging into shared display fails.
    /// </summary>
    public class SharedDisplayLoginFailureDialog : ConfirmationDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SharedDisplayLoginFailureDialog()
            : base(Common.ViewModel.CommonViewModelLocator.Resolve<SharedDisplayLoginFailureDialogViewModel>())
        {
            // Kept on top of the other windows so the failure notice is not hidden.
            Topmost = true;
        }
    }
}
