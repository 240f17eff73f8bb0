using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// A question or notice with its buttons.
    /// </summary>
    public class ConfirmationDialogViewModel : DialogViewModelBase, IRequestClose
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

        /// <summary>
        /// A dialog of the given width.
        /// </summary>
        public ConfirmationDialogViewModel(string title, string message, double width, params DialogButtonModel[] buttons)
            : this(title, message, buttons)
        {
            DialogWidth = width;
        }

        /// <summary>
        /// A dialog that offers "do not show this warning again", remembered under the warning key.
        /// </summary>
        public ConfirmationDialogViewModel(string title, string message, string imageSource, string warningKey, params DialogButtonModel[] buttons)
            : this(title, message, imageSource, warningKey, null, buttons)
        {
        }

        /// <summary>
        /// As above, with the text of the "do not show again" choice.
        /// </summary>
        public ConfirmationDialogViewModel(string title, string message, string imageSource, string warningKey, string doNotShowThisWarningText,
            params DialogButtonModel[] buttons)
            : this(title, message, buttons)
        {
            ImageSource = imageSource;
            WarningKey = warningKey;
            DoNotShowThisWarningText = doNotShowThisWarningText;
        }

        public string ImageSource { get; }

        public string WarningKey { get; }

        public string DoNotShowThisWarningText { get; }

        private bool _doNotShowThisWarning;

        /// <summary>
        /// Whether the user asked not to be shown this warning again.
        /// </summary>
        public bool DoNotShowThisWarning
        {
            get => _doNotShowThisWarning;
            set => Set(ref _doNotShowThisWarning, value);
        }

        /// <summary>
        /// The result of the button the dialog was closed with; null until then.
        /// </summary>
        public bool? DialogResult { get; private set; }

        /// <summary>
        /// A dialog that tells whether something succeeded.
        /// </summary>
        public ConfirmationDialogViewModel(string title, string message, bool isSuccess, params DialogButtonModel[] buttons)
            : this(title, message, buttons)
        {
            IsSuccess = isSuccess;
        }

        /// <summary>
        /// Asks the dialog showing this view model to close.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// True when the dialog reports a success, false when it reports a failure.
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// Closes the dialog showing this view model (without a result).
        /// </summary>
        public void CloseDialog()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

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
                DialogResult = button.Result;
                closeable.DialogResult = button.Result;
                closeable.Close();
            }
        }
    }
}
