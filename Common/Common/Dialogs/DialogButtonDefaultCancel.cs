namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// The one button of a dialog that only informs: both default and cancel.
    /// </summary>
    public class DialogButtonDefaultCancel : DialogButtonModel
    {
        public DialogButtonDefaultCancel(string text)
            : base(text, false, true, true)
        {
        }

        /// <summary>
        /// A default and cancel button that runs the command when clicked.
        /// </summary>
        public DialogButtonDefaultCancel(string text, System.Windows.Input.ICommand command)
            : base(text, command)
        {
            DefaultButton = true;
            CancelButton = true;
            Result = false;
        }
    }
}
