/*
 * Backs a yes/no confirmation dialog. A caller passes the message and the async actions to
 * ShowDialog, which sets IsDisplayed, and the bound Yes and No commands await the matching action
 * and then hide the dialog. IsBusy is set while an action runs, and both commands report that they
 * cannot execute while it is set. An optional check box and an alternate export folder warning can
 * be shown alongside the message.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportConfirmationDialogViewModel : SeViewModelBase
    {
        private bool _isBusy;
        private bool _isDisplayed;
        private string _messageText;
        private string _actionModifierCheckBoxContent;
        private bool _actionModifierCheckBoxVisible;
        private bool _actionModifierCheckBoxIsChecked;
        private bool _showAltExportFolderWarning;
        /// <summary>
        /// These are the default captions. Only the second ShowDialog overload changes them, and
        /// the first overload keeps whatever captions were last set.
        /// </summary>
        private string _yesCommandButtonContent = PhoenixStrings.YesButtonContent;
        private string _noCommandButtonContent = PhoenixStrings.NoButtonContent;

        public ExportConfirmationDialogViewModel()
        {
            YesCommand = new AsyncDelegateCommand(ExecuteYesCommand, CanExecuteYesCommand);
            NoCommand = new AsyncDelegateCommand(ExecuteNoCommand, CanExecuteNoCommand);
        }

        public bool IsDisplayed
        {
            get => _isDisplayed;
            set => Set(ref _isDisplayed, value);
        }

        public string MessageText
        {
            get => _messageText;
            set => Set(ref _messageText, value);
        }

        public string YesCommandButtonContent
        {
            get => _yesCommandButtonContent;
            set => Set(ref _yesCommandButtonContent, value);   
        }

        public string NoCommandButtonContent
        {
            get => _noCommandButtonContent;
            set => Set(ref _noCommandButtonContent, value);
        }

        public string ActionModifierCheckBoxContent
        {
            get => _actionModifierCheckBoxContent;
            set
            {
                Set(ref _actionModifierCheckBoxContent, value);
                // Visibility is derived from the content: null text hides the check box, and any
                // other string shows it.
                ActionModifierCheckBoxVisible = _actionModifierCheckBoxContent != null;
            }
        }

        public bool ActionModifierCheckBoxVisible
        {
            get => _actionModifierCheckBoxVisible;
            set => Set(ref _actionModifierCheckBoxVisible, value);
        }

        public bool ActionModifierCheckBoxIsChecked
        {
            get => _actionModifierCheckBoxIsChecked;
            set => Set(ref _actionModifierCheckBoxIsChecked, value);
        }
        
        public bool IsBusy
        {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }

        public bool ShowAltExportFolderWarning
        {
            get => _showAltExportFolderWarning;
            set => Set(ref _showAltExportFolderWarning, value);
        }

        public IAsyncCommand YesCommand { get; private set; }
        public IAsyncCommand NoCommand { get; private set; }

        /// <summary>
        /// Both actions are replaced on each ShowDialog call. Either may be null, in which case the
        /// matching button just closes the dialog.
        /// </summary>
        public Func<Task> YesAction { get; private set; }
        public Func<Task> NoAction { get; private set; }

        private bool CanExecuteNoCommand()
        {
            return !IsBusy;
        }

        private bool CanExecuteYesCommand()
        {
            return !IsBusy;
        }

        /// <summary>
        /// Awaits NoAction, if any, then hides the dialog. If the action throws, CloseDialog is
        /// skipped and the dialog stays displayed, while the finally block still clears IsBusy so
        /// the buttons become usable again.
        /// </summary>
        private async Task ExecuteNoCommand()
        {
            IsBusy = true;

            try
            {
                if (NoAction != null)
                {
                    await NoAction();
                }

                CloseDialog();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Mirrors ExecuteNoCommand, using YesAction.
        /// </summary>
        private async Task ExecuteYesCommand()
        {
            IsBusy = true;

            try
            {
                if (YesAction != null)
                {
                    await YesAction();
                }

                CloseDialog();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void CloseDialog()
        {
            IsDisplayed = false;
        }

        public void ShowDialog(string messageText, Func<Task> yesAction, Func<Task> noAction = null, string actionModifierText = null, bool warnAboutAltExports = false)
        {
            MessageText = messageText;
            YesAction = yesAction;
            NoAction = noAction;
            // Each showing through this overload starts with the check box unchecked.
            ActionModifierCheckBoxIsChecked = false;
            ActionModifierCheckBoxContent = actionModifierText;
            ShowAltExportFolderWarning = warnAboutAltExports;
            // IsDisplayed is set last, so anything reacting to it already sees the new message and
            // actions.
            IsDisplayed = true;
        }

        public void ShowDialog(string messageText, string yesButtonContent, string noButtonContent, Func<Task> yesAction, Func<Task> noAction, bool warnAboutAltExports = false)
        {
            MessageText = messageText;
            YesAction = yesAction;
            NoAction = noAction;
            YesCommandButtonContent = yesButtonContent;
            NoCommandButtonContent = noButtonContent;
            // This overload always hides the check box but leaves ActionModifierCheckBoxIsChecked
            // as it was.
            ActionModifierCheckBoxContent = null;
            ShowAltExportFolderWarning = warnAboutAltExports;
            IsDisplayed = true;
        }
    }
}
