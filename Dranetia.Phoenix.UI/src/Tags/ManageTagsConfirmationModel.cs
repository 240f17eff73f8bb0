/*
 * Backs a confirmation panel whose Yes and No commands run async actions supplied by the caller.
 * IsProcessing is raised while either action runs and cleared in a finally block, so it resets
 * even when the action throws. While IsProcessing or IsLoading is true, No only sets IsCancelled
 * instead of running its action. The Yes command is enabled only while IsLoading is false and the
 * panel was not built with disableYesButton.
 */
namespace Dranetia.Phoenix.UI.Tags
{
    using GalaSoft.MvvmLight.Command;
    using Dranetia.Phoenix.Common.ViewModel;
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Common.Resources;

    /// <summary>
    /// Handles the data for the Confirmation panel shown in the TagsWindow Manage Tags tab.
    /// </summary>
    /// <seealso cref="SeObservableObject" />
    public class ManageTagsConfirmationModel : SeObservableObject
    {
        /// <summary>
        /// Not readonly because YesButtonAction can replace it after construction; the Yes command
        /// reads the property at click time, so the latest action runs.
        /// </summary>
        private Func<Task> _yesButtonAction;
        private readonly Func<Task> _noButtonAction;
        private bool _isProcessing;
        private bool _isCancelled;
        private bool _showCancelButton;
        private bool _isLoading;
        /// <summary>
        /// Fixed at construction; CanExecuteYesButtonCommand combines it with IsLoading.
        /// </summary>
        private readonly bool _disableYesButton;
        private string _confirmationText;

        public ManageTagsConfirmationModel(
            string confirmationText, 
            string yesButtonText, 
            string noButtonText, 
            Func<Task> yesButtonAction, 
            Func<Task> noButtonAction, 
            bool disableYesButton = false)
        {
            this.ConfirmationText = confirmationText;
            this.NoButtonText = noButtonText;
            this.YesButtonText = yesButtonText;
            // The commands are created before the action fields are set, which is harmless because
            // neither action is read until a button executes.
            this.YesButtonCommand = new RelayCommand(this.ExecuteYesButtonCommand, this.CanExecuteYesButtonCommand);
            this.NoButtonCommand = new RelayCommand(this.ExecuteNoButtonCommand);

            this._yesButtonAction = yesButtonAction;
            this._noButtonAction = noButtonAction;
            this._disableYesButton = disableYesButton;
        }

        /// <summary>
        /// Sets the 'No' button text to 'Cancel'.
        /// </summary>
        /// <param name="confirmationText">The confirmation text.</param>
        /// <param name="yesButtonText">The yes button text.</param>
        /// <param name="yesButtonAction">The yes button action.</param>
        /// <param name="noButtonAction">The no button action.</param>
        /// <param name="disableYesButton">Whether or not to disable the 'Yes' button.</param>
        public ManageTagsConfirmationModel(
            string confirmationText,
            string yesButtonText,
            Func<Task> yesButtonAction,
            Func<Task> noButtonAction,
            bool disableYesButton = false) :
                this(confirmationText, yesButtonText, PhoenixStrings.CancelButton, yesButtonAction, noButtonAction, disableYesButton)
        {
        }

        public string ConfirmationText 
        {
            get => this._confirmationText;
            set => this.Set(ref this._confirmationText, value);
        }

        public string YesButtonText { get; private set; }

        public string NoButtonText { get; private set; }

        /// <summary>
        /// Exposed as RelayCommand rather than ICommand so the IsLoading setter can call
        /// RaiseCanExecuteChanged on it.
        /// </summary>
        public RelayCommand YesButtonCommand { get; private set; }

        public ICommand NoButtonCommand { get; private set; }

        public Func<Task> YesButtonAction
        {
            get => this._yesButtonAction;
            set => this.Set<Func<Task>>(ref this._yesButtonAction, value);
        }

        private bool CanExecuteYesButtonCommand() => !this.IsLoading && !this._disableYesButton;

        /// <summary>
        /// async void because RelayCommand takes a synchronous Action; the await keeps IsProcessing
        /// true for the whole run of the action.
        /// </summary>
        private async void ExecuteYesButtonCommand()
        {
            try
            {
                this.IsProcessing = true;
                await this.YesButtonAction.Invoke();
            }
            finally
            {
                this.IsProcessing = false;
            }
        }

        private async void ExecuteNoButtonCommand()
        {
            // No doubles as a cancel signal: while work is processing or loading it only sets
            // IsCancelled and does not run the no action.
            if (this.IsProcessing || this.IsLoading)
            {
                this.IsCancelled = true;
            }
            else
            {
                try
                {
                    this.IsProcessing = true;
                    await this._noButtonAction.Invoke();
                }
                finally
                {
                    this.IsProcessing = false;
                }
            }
        }

        public bool IsProcessing 
        {
            get => this._isProcessing;

            set => this.Set(ref this._isProcessing, value);
        }

        public bool IsCancelled 
        {
            get => this._isCancelled;

            set => this.Set(ref this._isCancelled, value);
        }

        public bool ShowCancelButton 
        {
            get => this._showCancelButton;

            set => this.Set(ref this._showCancelButton, value);
        }

        public bool IsLoading 
        {
            get
            {
                return this._isLoading;
            }
            set
            {
                // The Yes command is re-queried only when Set reports an actual change, so
                // assigning the current value sends no notification.
                if (this.Set(ref this._isLoading, value))
                {
                    this.YesButtonCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
