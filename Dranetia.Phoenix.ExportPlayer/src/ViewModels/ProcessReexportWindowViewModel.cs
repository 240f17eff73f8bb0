/*
 * Drives the progress window for re-exporting clips. Building it starts the re-export service at
 * once, and the service reports back through the IReceiveReexportProgress callbacks. Those
 * callbacks may arrive off the UI thread, so each one routes its property updates through the
 * dispatcher. The error callback waits on a modal dialog, then either lets the service carry on or
 * stops it and raises RequestClose. Abort and Close are enabled in turn: they switch over when
 * IsComplete becomes true.
 */
using System;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Services;
using Dranetia.Phoenix.ExportPlayer.Views;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{

    public class ProcessReexportWindowViewModel : CommonViewModelBase, IReceiveReexportProgress, IRequestClose
    {
        private readonly IReexportService _reexportService;
        private readonly IModalDialogService _modalDialogService;
        private readonly ReexportModel _reexportModel;
        private readonly IDispatcher _dispatcher;
        private readonly CancellationTokenSource _reexportCts;
        private double _currentExportProgress;
        private string _currentClipName;
        private string _currentReexportFileName;
        private int _currentClipIndex;
        private bool _showWarning;
        private bool _isComplete;

        public event EventHandler RequestClose;
        public ProcessReexportWindowViewModel(
            IReexportService reexportService,
            IModalDialogService modalDialogService,
            IDispatcher dispatcher,
            ReexportModel reexportModel)
        {
            _reexportService = reexportService ?? throw new ArgumentNullException(nameof(reexportService));
            _modalDialogService = modalDialogService ?? throw new ArgumentNullException(nameof(modalDialogService));
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            _reexportModel = reexportModel ?? throw new ArgumentNullException(nameof(reexportModel));

            // Cancelling this source stops the service through the registered callback. Its token
            // is exposed as CancelReexportToken.
            _reexportCts = new CancellationTokenSource();
            _reexportCts.Token.Register(() =>
            {
                _reexportService.Stop();
            });

            AbortCommand = new RelayCommand<ICloseable>(ExecuteAbortCommand, CanExecuteAbortCommand);
            CloseCommand = new RelayCommand<ICloseable>(ExecuteCloseCommand, CanExecuteCloseCommand);
            OpenFolderCommand = new RelayCommand(ExecuteOpenFolderCommand);

            // Counted once, and compared with CurrentClipIndex when aborting to tell whether any
            // clips remain.
            TotalClipCount = _reexportModel.Clips.Count();

            // The service starts last, so the commands and TotalClipCount exist before any
            // callback, such as ReexportCompleted raising CanExecuteChanged, can reach this
            // instance.
            _reexportService.Start(this, _reexportModel).RunAsync();
        }

        public RelayCommand<ICloseable> AbortCommand { get; }

        public RelayCommand<ICloseable> CloseCommand { get; }

        public RelayCommand OpenFolderCommand { get; }

        public CancellationToken CancelReexportToken => _reexportCts.Token;

        public ReexportType ReexportType => _reexportModel.ReexportType;

        public int TotalClipCount { get; }

        public double CurrentExportProgress
        {
            get { return _currentExportProgress; }
            private set { Set(ref _currentExportProgress, value); }
        }

        public string CurrentClipName
        {
            get { return _currentClipName; }
            set { Set(ref _currentClipName, value); }
        }

        public string CurrentReexportFileName
        {
            get { return _currentReexportFileName; }
            set { Set(ref _currentReexportFileName, value); }
        }

        public int CurrentClipIndex
        {
            get { return _currentClipIndex; }
            set { Set(ref _currentClipIndex, value); }
        }

        public bool ShowWarning
        {
            get { return _showWarning; }
            set { Set(ref _showWarning, value); }
        }

        public bool IsComplete
        {
            get { return _isComplete; }
            private set
            {
                // Set returns true only on an actual change. Only then are both commands told to
                // re-query, which turns Abort off and Close on.
                if (Set(ref _isComplete, value))
                {
                    AbortCommand.RaiseCanExecuteChanged();
                    CloseCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool CanExecuteAbortCommand(ICloseable window)
        {
            return !IsComplete;
        }

        private void ExecuteAbortCommand(ICloseable window)
        {
            // The flag tells the abort dialog whether clips remain. With 3 clips, index 1 gives
            // true and index 3 gives false.
            AbortReexportWindowViewModel vm = new AbortReexportWindowViewModel(CurrentClipIndex < TotalClipCount);
            // Continuing cancels only the clip in progress. Any other answer stops the whole
            // service and closes the window.
            if (AbortReexportWindowViewModel.ShouldContinue(_modalDialogService.ShowModalDialog<AbortReexportWindow>(vm)))
            {
                _reexportService.CancelCurrentReexport();
            }
            else
            {
                _reexportService.Stop();
                window.Close();
            }
        }

        private bool CanExecuteCloseCommand(ICloseable window)
        {
            return IsComplete;
        }

        private void ExecuteCloseCommand(ICloseable window)
        {
            window.Close();
        }

        private void ExecuteOpenFolderCommand()
        {
            _reexportService.TryOpenFolderAndSelectFile(_reexportModel.DestinationDirectory);
        }

        public void OnReexportStarted(string inputClipName, string outputClipName, int clipIndex)
        {
            // Resets progress to zero for the new clip and sets its names and index, all on the
            // dispatcher.
            _dispatcher.Dispatch(() =>
            {
                CurrentExportProgress = 0.0;
                CurrentClipName = inputClipName;
                CurrentReexportFileName = outputClipName;
                CurrentClipIndex = clipIndex;
            });
        }

        public void ReexportProgressChanged(double percentComplete)
        {
            _dispatcher.Dispatch(() => CurrentExportProgress = percentComplete);
        }

        public void OnReexportError(string errorMessage, bool hasNextClip, bool anySuccessful)
        {
            // The dialog is shown on the dispatcher and its result is handed back to this caller,
            // so the service's thread waits for the user's choice. Any result other than continue,
            // including null, stops the service and asks the view to close.
            if (!ReexportErrorWindowViewModel.ShouldContinue(_dispatcher.Dispatch(() =>
            {
                var vm = new ReexportErrorWindowViewModel(_reexportModel.DestinationDirectory, CurrentClipName, errorMessage, hasNextClip, anySuccessful, _reexportService);
                return _modalDialogService.ShowModalDialog<ReexportErrorWindow>(vm);
            })))
            {
                _reexportService.Stop();
                RequestClose?.Invoke(this, new EventArgs());
            }
        }

        public void ReexportCompleted()
        {
            // Setting IsComplete here disables Abort and enables Close.
            _dispatcher.Dispatch(() => IsComplete = true);
        }

        public void ShowSlowExportWarning()
        {
            // Only turns the warning on, and nothing in this class turns it off.
            _dispatcher.Dispatch(() => ShowWarning = true);
        }
    }
}
