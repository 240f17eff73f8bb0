/*
 * Backs the trash-bin window that lists archived exports and lets the user restore them or delete
 * them permanently. The list is loaded through LoadExportArchiveListRequest into ExportArchiveList
 * at construction, on every 5 second timer tick, on each RefreshExportArchiveListMessage, and
 * after every delete or restore. Deletes first show the shared confirmation dialog and run only
 * from its callback; restore runs at once. IsButtonEnabled follows the dialog's visibility.
 * Cleanup must be called to unregister from the messenger, stop the timer and detach the dialog
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Resources;
using Dranetia.Phoenix.UI.Exports;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportsTrashBinWindowViewModel : SeViewModelBase
    {
        private const int EXPORT_REQUEST_TIMER_MS = 5000;
        private readonly ExportSerenityManager _exportSerenityManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private LoadExportArchiveListRequest _currentLoadRequest;
        /// <summary>
        /// ContextIdle priority runs ticks only after higher-priority dispatcher work, so polling
        /// does not compete with input or rendering.
        /// </summary>
        private DispatcherTimer _requestExportsTimer = new DispatcherTimer(DispatcherPriority.ContextIdle);
        /// <summary>
        /// The load request is handed this wrapper; it wraps ExportArchiveList, the collection the
        /// view binds to.
        /// </summary>
        private readonly ThreadSafeListWrapper<ExportedDataSetModel> _exportArchiveListThreadSafe;
        private bool _isLoading;
        private ExportConfirmationDialogViewModel _confirmationDialogViewModel;
        private bool _isButtonEnabled;
        public ObservableCollection<ExportedDataSetModel> ExportArchiveList { get; } = new ObservableCollection<ExportedDataSetModel>();

        public ExportsTrashBinWindowViewModel(IGlobalWindowManager globalWindowManager, ExportManager exportManager)
        {
            _exportSerenityManager = exportManager.ExportSerenityManager;
            _globalWindowManager = globalWindowManager;

            DeleteExportCommand = new RelayCommand<ExportedDataSetModel>(ExecuteDeleteExportCommand);
            RestoreExportCommand = new AsyncDelegateCommand<ExportedDataSetModel>(ExecuteRestoreExportCommand);
            DeleteSelectedExportsCommand = new RelayCommand(ExecuteDeleteSelectedExportsCommand);

            ConfirmationDialogViewModel = new ExportConfirmationDialogViewModel();

            Messenger.Default.Register<RefreshExportArchiveListMessage>(this, ReceiveRefreshExportArchiveListMessage);

            _exportArchiveListThreadSafe = new ThreadSafeListWrapper<ExportedDataSetModel>(ExportArchiveList);
            // The default view over the same list; it is refreshed after each successful load so
            // sorting or grouping in the view is reapplied.
            ExportsView = (CollectionView)CollectionViewSource.GetDefaultView(ExportArchiveList);

            // The first load starts before the timer is set up; RunAsync starts it without
            // awaiting.
            LoadExportArchiveList().RunAsync();

            _requestExportsTimer.Interval = TimeSpan.FromMilliseconds(EXPORT_REQUEST_TIMER_MS);
            _requestExportsTimer.Tick += RequestExportsTimer_Elapsed;
            // Setting IsEnabled to true starts the timer.
            _requestExportsTimer.IsEnabled = true;
            ConfirmationDialogViewModel.PropertyChanged += ConfirmationDialogViewModel_PropertyChanged;
            // Sets the initial button state from the dialog, since the handler above only reacts
            // to later changes.
            SetIsButtonEnabledState();
        }
        private void ConfirmationDialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(ConfirmationDialogViewModel.IsDisplayed)))
            {
                SetIsButtonEnabledState();
            }
        }
        /// <summary>
        /// IsButtonEnabled is the inverse of the dialog's IsDisplayed: false while a confirmation
        /// is shown, true otherwise.
        /// </summary>
        private void SetIsButtonEnabledState()
        {
            if (ConfirmationDialogViewModel.IsDisplayed)
            {
                IsButtonEnabled = false;
                return;
            }
            IsButtonEnabled = true;
        }
        public CollectionView ExportsView { get; }

        public ExportConfirmationDialogViewModel ConfirmationDialogViewModel
        {
            get { return _confirmationDialogViewModel; }
            set { Set(ref _confirmationDialogViewModel, value, nameof(ConfirmationDialogViewModel)); }
        }

        public bool IsButtonEnabled
        {
            get { return _isButtonEnabled; }
            set { Set(ref _isButtonEnabled, value, nameof(IsButtonEnabled)); }
        }

        private IList<ExportedDataSetModel> GetSelectedExports()
        {
            // Selection is read from each item's IsSelected flag and copied into a new list.
            return ExportArchiveList.Where(e => e.IsSelected).ToList();
        }
        public bool IsLoading
        {
            get { return this._isLoading; }
            set { this.Set(ref _isLoading, value, nameof(this.IsLoading)); }
        }

        public RelayCommand<ExportedDataSetModel> DeleteExportCommand { get; private set; }
        public AsyncDelegateCommand<ExportedDataSetModel> RestoreExportCommand { get; private set; }
        public RelayCommand DeleteSelectedExportsCommand { get; private set; }

        /// <summary>
        /// Only one load is tracked at a time: a new call cancels the current request and takes its
        /// place. Failures are logged and swallowed, so callers awaiting this never see an
        /// exception, and the view is not refreshed after a failure.
        /// </summary>
        private async Task LoadExportArchiveList()
        {
            if (_currentLoadRequest != null)
            {
                _currentLoadRequest.Cancel();
                _currentLoadRequest = null;
            }

            var request = new LoadExportArchiveListRequest(_exportSerenityManager, _exportArchiveListThreadSafe, true);
            _currentLoadRequest = request;

            IsLoading = true;
            try
            {
                await request.Execute();
                ExportsView.Refresh();
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            finally
            {
                // Only the newest request clears the tracking field and IsLoading. If request A is
                // replaced by B and A finishes later, the field still holds B, so A leaves
                // IsLoading true until B completes.
                if (_currentLoadRequest == request)
                {
                    _currentLoadRequest = null;
                    IsLoading = false;
                }
            }
        }
        private void RequestExportsTimer_Elapsed(object sender, EventArgs e)
        {
            // Timer ticks are skipped while a load is in progress, so polling never cancels a
            // running load; messages and commands do cancel it.
            if (_currentLoadRequest != null)
            {
                return;
            }

            LoadExportArchiveList().RunAsync();
        }
        private void ReceiveRefreshExportArchiveListMessage(RefreshExportArchiveListMessage obj)
        {
            LoadExportArchiveList().RunAsync();
        }

        private void ExecuteDeleteExportCommand(ExportedDataSetModel export)
        {
            // True unless the export's path is null or empty; passed as the dialog's last
            // argument.
            var hasExportPath = !export.Export.ExportPath.IsNullOrEmpty();

            ConfirmationDialogViewModel.ShowDialog(
                String.Format(PhoenixStrings.DeleteExportPermanentlyConfirmationMessage, export.Name),
                PhoenixStrings.DeleteExportPermanentlyButton,
                PhoenixStrings.DontDeleteExportButton,
                async () =>
                {
                    // Runs only when the user confirms. A failed delete shows an error, and the
                    // list is reloaded either way.
                    if (!await _exportSerenityManager.DeleteExportAsync(export.Export))
                    {
                        _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.ExportDeleteFailed));
                    }

                    await LoadExportArchiveList();
                },
                null,
                hasExportPath);
        }

        private async Task ExecuteRestoreExportCommand(ExportedDataSetModel export)
        {
            // Ignores a null argument and a repeated command for an item already being restored,
            // so one item is never restored twice at once.
            if (export == null || export.IsRestoring)
            {
                return;
            }

            // The flag is reset in the finally block, so it clears even if the restore throws.
            export.IsRestoring = true;
            try
            {
                if (!await _exportSerenityManager.RestoreExportAsync(export.Export))
                {
                    _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.ExportRestoreFailed));
                }

                await LoadExportArchiveList();
            }
            finally
            {
                export.IsRestoring = false;
            }
        }

        private void ExecuteDeleteSelectedExportsCommand()
        {
            // The selection is captured before the dialog opens; the confirm callback deletes this
            // captured list even if the selection changes meanwhile.
            var selectedExports = GetSelectedExports();
            if (selectedExports == null || !selectedExports.Any())
            {
                return;
            }

            // True when at least one selected export has a non-empty path.
            var haveExportPaths = selectedExports.Any(exp => !exp.Export.ExportPath.IsNullOrEmpty());

            ConfirmationDialogViewModel.ShowDialog(
                PhoenixStrings.DeleteSelectedExportsPermanentlyConfirmationMessage,
                PhoenixStrings.DeleteExportPermanentlyButton,
                PhoenixStrings.DontDeleteExportButton,
                async () =>
            {
                var displayError = false;
                // Deletes one export at a time and keeps going after a failure; one error dialog
                // is shown after all attempts if any failed.
                foreach (var exp in selectedExports)
                {
                    if (!await _exportSerenityManager.DeleteExportAsync(exp.Export))
                    {
                        displayError = true;
                    }
                }

                if (displayError)
                    _globalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.ErrorLabel, PhoenixStrings.ExportDeleteFailed));

                await LoadExportArchiveList();
            },
                null,
                haveExportPaths);
        }

        #region Cleanup

        /// <summary>
        /// Unregisters from every messenger message, stops the polling timer and detaches the
        /// dialog handler before the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            Messenger.Default.Unregister(this);

            if (_requestExportsTimer != null)
            {
                _requestExportsTimer.Stop();
                _requestExportsTimer.IsEnabled = false;
                // Nulling the timer makes a second Cleanup call skip this block.
                _requestExportsTimer = null;
            }

            if (this.ConfirmationDialogViewModel != null)
            {
                ConfirmationDialogViewModel.PropertyChanged -= ConfirmationDialogViewModel_PropertyChanged;
            }

            base.Cleanup();
        }
        #endregion
    }
}
