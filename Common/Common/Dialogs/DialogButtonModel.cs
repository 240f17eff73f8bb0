using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A button of a confirmation dialog and the result it closes the dialog with.
    /// </summary>
    public class DialogButtonModel
    {
        protected DialogButtonModel(string text, bool? result, bool isDefault = false, bool isCancel = false)
        {
            Text = text;
            Result = result;
            DefaultButton = isDefault;
            CancelButton = isCancel;
        }

        /// <summary>
        /// A button that runs the command with the parameter when clicked, and then closes the
        /// dialog unless AutoClosesDialog is turned off.
        /// </summary>
        public DialogButtonModel(string text, ICommand command = null, object commandParameter = null,
            bool isDefaultButton = false, bool isCancelButton = false)
        {
            Text = text;
            Command = command;
            CommandParameter = commandParameter;
            DefaultButton = isDefaultButton;
            CancelButton = isCancelButton;
        }

        /// <summary>
        /// A button that is neither the default nor the cancel button and runs the command when clicked.
        /// </summary>
        public static DialogButtonModel CreateCustomButton(string text, ICommand command, object commandParameter = null)
        {
            return new DialogButtonModel(text, command, commandParameter);
        }

        public ICommand Command { get; }

        public object CommandParameter { get; }

        public bool DefaultButton { get; set; }

        public bool CancelButton { get; set; }

        public bool AutoClosesDialog { get; set; } = true;

        public string Text { get; }

        public bool? Result { get; protected set; }
    }
}
