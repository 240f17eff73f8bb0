using System.Windows.Input;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// The button Escape presses; it closes the dialog with a false result. Without a text it reads Cancel.
    /// </summary>
    public class DialogButtonCancel : DialogButtonModel
    {
        public DialogButtonCancel(string text = null, ICommand command = null, object commandParameter = null)
            : base(text ?? PhoenixStrings.CancelButton, command, commandParameter)
        {
            CancelButton = true;
            Result = false;
        }
    }
}
