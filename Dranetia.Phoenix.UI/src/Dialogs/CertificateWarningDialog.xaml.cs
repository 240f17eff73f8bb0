using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// Asks whether to go on with a system whose server certificate is not trusted; its view model closes it with
    /// the answer.
    /// </summary>
    public partial class CertificateWarningDialog : HighVisibilityDialog
    {
        public CertificateWarningDialog(CertificateWarningDialogViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
