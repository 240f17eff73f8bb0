/*
 * Partial window class whose constructor only builds the XAML-defined content by calling
 * InitializeComponent.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Messages;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace Dranetia.Phoenix.UI.Prime.User
{
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
    }
}
