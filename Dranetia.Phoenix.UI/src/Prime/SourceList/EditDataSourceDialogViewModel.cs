using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using System;
using System.Linq;
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Dialog state for editing a source's name and number. SavedDataSource is the last accepted
    /// state and EditedDataSource the working copy; save is offered only when they differ and the
    /// edit validates.
    /// </summary>
    public class EditDataSourceDialogViewModel : SeViewModelBase
    {
        private IxmeriaDataSourceModel _savedDataSource;
        private EditDataSourceModel _editedDataSource;
        private bool _isSaveInProgress;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISecurityManager _securityManager;
        private bool _isDataSourceNumberAlreadyInUse;
        private string _errorMessage;

        /// <summary>
        /// command to save dataSource.
        /// </summary>
        public RelayCommand SaveCommand { get; private set; }

        // throttle the frequency of the call to the uniqueness checker
        private int _lastNumberUniqueCheck = -1;
        /// <summary>
        /// Throttles the uniqueness check, which CanExecuteSaveCommand triggers on every requery,
        /// so the repository scan runs at most about once per 300 ms.
        /// </summary>
        private readonly ActionDelayer _uniqueCheckDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(300), false, true);

        /// <summary>
        /// Initializes a new instance of the <see cref="EditDataSourceDialogViewModel"/> class.
        /// </summary>
        public EditDataSourceDialogViewModel(IGlobalWindowManager globalWindowManager, ISecurityManager securityManager)
        {
            SaveCommand = new RelayCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
            _globalWindowManager = globalWindowManager;
            _securityManager = securityManager;
        }

        /// <summary>
        /// Setting a source rebuilds the working copy and resets the uniqueness cache, so a number
        /// equal to the last checked one is still checked against the new source.
        /// </summary>
        public IxmeriaDataSourceModel SourceDataSource
        {
            set
            {
                SavedDataSource = value;

                if (SavedDataSource != null)
                {
                    EditedDataSource = new EditDataSourceModel(SavedDataSource);
                }
                else
                {
                    EditedDataSource = null;
                }

                _lastNumberUniqueCheck = -1;
            }
        }

        /// <summary>
        /// Gets a value indicating if save command can be executed or not.
        /// </summary>
        /// <returns>Returns true if save command can be executed. False otherwise.</returns>
        private bool CanExecuteSaveCommand()
        {
            // The uniqueness check runs here as a side effect because CommandManager requeries
            // CanExecute as the user types; the flag it sets is not part of the returned result.
            _uniqueCheckDelayer.Execute(() => {
                HandleUniqueNumberCheck();
            });

            // EditedDataSource is only dereferenced after SavedDataSource passes the null check,
            // because the setter keeps both null or both set.
            return !IsSaveInProgress
            && SavedDataSource != null
            && EditedDataSource.ValidateObject()
            // Check that user changed name or number 
            && !EditedDataSource.Equals(SavedDataSource);
        }

        /// <summary>
        /// check the datasource number against the other known datasource numbers.
        /// </summary>
        private void HandleUniqueNumberCheck()
        {
            if (EditedDataSource != null)
            {
                // A null number maps to -1, which fails the >= 0 test and clears the in-use flag
                // below.
                var inputNumber = EditedDataSource.Number ?? -1;
                if (inputNumber >= 0 // it's a valid number
                    && !Equals(SavedDataSource.Number, EditedDataSource.Number) // it's different from our saved number
                    && _securityManager.Repository.DataSources.Resources != null) // we have a list of datasources to check against
                {
                    var newNumber = EditedDataSource.Number.Value;
                    // Skip the rescan when the number hasn't changed since the last check, e.g. 12
                    // then 12 again keeps the earlier result.
                    if (_lastNumberUniqueCheck == newNumber)
                        return;

                    IsDataSourceNumberAlreadyInUse = _securityManager.Repository.DataSources.Resources
                        .Any(sds => sds.ID != EditedDataSource.ID && sds.Number == newNumber);
                    _lastNumberUniqueCheck = newNumber;
                    return;
                }
            }

            // don't show the error if we don't have a number to test
            IsDataSourceNumberAlreadyInUse = false;
            // Reset so that re-entering the same number later forces a fresh scan.
            _lastNumberUniqueCheck = -1;
        }

        /// <summary>
        /// save the user-changed data. if saving fails, restore the data.
        /// close the dialog if the save succeeds
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            IsSaveInProgress = true;
            ErrorMessage = null;
            try
            {
                // The name and number are written straight onto the shared underlying source
                // before saving, which is why a failed save must write them back.
                var ds = EditedDataSource.SerDataSource;
                ds.Name = EditedDataSource.Name;
                ds.Number = EditedDataSource.Number;

                var result = await ds.SaveAsync();
                if (result.IsSuccess)
                {
                    // On success the edited copy becomes the saved state, and a fresh copy is made
                    // so later edits don't alter it.
                    SavedDataSource = EditedDataSource;
                    EditedDataSource = new EditDataSourceModel(SavedDataSource);

                    // A clone is sent so receivers cannot change this dialog's saved state.
                    Messenger.Default.Send(new DataSourceChangedMessage(SavedDataSource.Clone()));
                    _globalWindowManager.CloseWindow(this);
                }
                else
                {
                    Log.Warn("DataSource Edit Failed.");
                    // restore the right name and number
                    ds.Name = SavedDataSource.Name;
                    ds.Number = SavedDataSource.Number;
                    ErrorMessage = PhoenixStrings.EditSourceSaveErrorMessage;
                }
            }
            finally
            {
                IsSaveInProgress = false;
                // IsSaveInProgress changing doesn't requery the command by itself, so Save is
                // re-enabled explicitly.
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the saved dataSource.
        /// </summary>
        public IxmeriaDataSourceModel SavedDataSource
        {
            get
            {
                return _savedDataSource;
            }

            private set
            {
                if (_savedDataSource != value)
                {
                    _savedDataSource = value;
                    NotifyPropertyChanged("SavedDataSource");
                }
            }
        }

        /// <summary>
        /// Gets the edited datasource.
        /// </summary>
        public EditDataSourceModel EditedDataSource
        {
            get
            {
                return _editedDataSource;
            }

            private set
            {
                if (_editedDataSource != value)
                {
                    _editedDataSource = value;
                    NotifyPropertyChanged("EditedDataSource");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether save is in progress.
        /// </summary>
        public bool IsSaveInProgress
        {
            get
            {
                return _isSaveInProgress;
            }

            private set
            {
                if (_isSaveInProgress != value)
                {
                    _isSaveInProgress = value;
                    NotifyPropertyChanged("IsSaveInProgress");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the dataSource number already exists.
        /// </summary>
        public bool IsDataSourceNumberAlreadyInUse
        {
            get
            {
                return _isDataSourceNumberAlreadyInUse;
            }

            private set
            {
                if (_isDataSourceNumberAlreadyInUse != value)
                {
                    _isDataSourceNumberAlreadyInUse = value;
                    NotifyPropertyChanged("IsDataSourceNumberAlreadyInUse");
                }
            }
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { Set(ref _errorMessage, value); }
        }
    }
}
