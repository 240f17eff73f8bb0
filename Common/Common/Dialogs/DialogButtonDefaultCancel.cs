namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// The one button of a dialog that only informs: both default and cancel.
    /// </summary>
    public class DialogButtonDefaultCancel : DialogButtonModel
    {
        /// <summary>
        /// The Cancel button.
        /// </summary>
        public DialogButtonDefaultCancel()
            : this(Dranetia.Phoenix.Common.Resources.PhoenixStrings.CancelButton)
        {
        }

        public DialogButtonDefaultCancel(string text)
            : base(text, false, true, true)
        {
        }

        /// <summary>
        /// A default and cancel button that runs the command when clicked.
        /// </summary>
        public DialogButtonDefaultCancel(string text, System.Windows.Input.ICommand command, object commandParameter = null)
            : base(text, command, commandParameter)
        {
            DefaultButton = true;
            CancelButton = true;
            Result = false;
        }
    }
}
