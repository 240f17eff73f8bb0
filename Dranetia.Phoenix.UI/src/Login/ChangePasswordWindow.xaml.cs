using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Has no logic of its own; the OK button hands the three password boxes to the view model's command.
    /// </summary>
    public partial class ChangePasswordWindow : HighVisibilityDialog
    {
        public ChangePasswordWindow()
        {
            InitializeComponent();
        }
    }
}
