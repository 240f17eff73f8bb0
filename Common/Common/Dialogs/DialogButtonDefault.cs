using System.Windows.Input;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// The button Enter presses; it closes the dialog with a true result. Without a text it reads OK.
    /// </summary>
    public class DialogButtonDefault : DialogButtonModel
    {
        public DialogButtonDefault(string text = null, ICommand command = null, object commandParameter = null)
            : base(text ?? PhoenixStrings.OkButton, command, commandParameter)
        {
            DefaultButton = true;
            Result = true;
        }
    }
}
