using System.Collections.Generic;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A question or notice with its buttons.
    /// </summary>
    public class ConfirmationDialogViewModel : DialogViewModelBase
    {
        private IReadOnlyList<DialogButtonModel> _buttons = new List<DialogButtonModel>();

        public ConfirmationDialogViewModel()
        {
        }

        public ConfirmationDialogViewModel(string title, string message, params DialogButtonModel[] buttons)
        {
            DialogTitle = title;
            DialogText = message;
            SetButtons(buttons);
        }

        public string Title => DialogTitle;

        public string Message => DialogText;

        public IReadOnlyList<DialogButtonModel> Buttons
        {
            get => _buttons;
            private set => Set(ref _buttons, value);
        }

        public void SetButtons(params DialogButtonModel[] buttons)
        {
            Buttons = new List<DialogButtonModel>(buttons ?? new DialogButtonModel[0]);
        }

        /// <summary>
        /// Runs the button's command, then closes the dialog with the button's result unless the
        /// button leaves closing to its command.
        /// </summary>
        public void ExecuteButtonCommand(DialogButtonModel button, ICloseable closeable)
        {
            if (button.Command != null && button.Command.CanExecute(button.CommandParameter))
            {
                button.Command.Execute(button.CommandParameter);
            }
            if (button.AutoClosesDialog && closeable != null)
            {
                closeable.DialogResult = button.Result;
                closeable.Close();
            }
        }
    }
}
