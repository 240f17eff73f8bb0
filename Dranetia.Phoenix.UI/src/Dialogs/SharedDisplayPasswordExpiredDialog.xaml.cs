using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Dialog view displayed when Admin password has expired from server
    /// </summary>
    public class SharedDisplayPasswordExpiredDialog : ConfirmationDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SharedDisplayPasswordExpiredDialog()
            : base(Common.ViewModel.CommonViewModelLocator.Resolve<SharedDisplayPasswordExpiredDialogViewModel>())
        {
            // Kept on top so the expired-password notice stays visible.
            Topmost = true;
        }
    }
}
