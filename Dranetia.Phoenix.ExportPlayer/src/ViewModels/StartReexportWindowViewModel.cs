/*
 * Backs the window where the user picks which exported clips to re-export, the destination and the
 * ReexportType. Each exported clip is wrapped in a checkable ReexportClipModel. Changes to a
 * clip's IsChecked and changes of destination both rerun the low disk space check and re-query
 * whether Start may run. Starting builds a ReexportModel from the checked clips, closes this
 * window and opens the progress dialog, whose view model starts the re-export as soon as it is
 * built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Services;
using Dranetia.Phoenix.ExportPlayer.Views;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    public class StartReexportWindowViewModel : CommonViewModelBase
    {
        /// <summary>
        /// Passed as the factor to IFileIO.CheckDiskSpace together with the selected files.
        /// </summary>
        private static readonly int ESTIMATED_MAX_REEXPORT_FACTOR = 2;

        private readonly ExportModel _exportModel;
        private readonly ICommonGlobalWindowManager _commonGlobalWindowManager;
        private readonly IFileIO _fileIO;
        private readonly IModalDialogService _modalDialogService;
        private readonly ITucsonConfig _tucsonConfig;
        private readonly IDispatcher _dispatcher;
        private string _destinationDirectory;
        private bool _showWarning;
        private ReexportType _reexportType;

        public StartReexportWindowViewModel(ExportModel exportModel,
            ICommonGlobalWindowManager commonGlobalWindowManager,
            IFileIO fileIO,
            IDispatcher dispatcher,
            IModalDialogService modalDialogService,
            ITucsonConfig tucsonConfig)
        {
            _exportModel = exportModel ?? throw new ArgumentException(nameof(ExportModel));
            _commonGlobalWindowManager = commonGlobalWindowManager;
            _fileIO = fileIO;
            _dispatcher = dispatcher;
            _modalDialogService = modalDialogService;
            _tucsonConfig = tucsonConfig;
            
            
            Clips = new List<ReexportClipModel>();
            foreach (ExportClipModel clip in exportModel.Clips)
            {
                ReexportClipModel checkableClip = new ReexportClipModel(clip);
                // Ticking or unticking a single clip refreshes the warning and the Start button.
                checkableClip.PropertyChanged += ReexportModel_PropertyChanged;
                Clips.Add(checkableClip);
            }

            ToggleAllCommand = new RelayCommand<bool>(ExecuteToggleAllCommand, CanExecuteToggleAllCommand);
            SelectDestinationCommand = new RelayCommand(ExecuteSelectDestinationCommand);
            StartReexportCommand = new RelayCommand<Window>(ExecuteStartReexportCommand, CanExecuteStartReexportCommand);
        }

        private bool CanExecuteStartReexportCommand(Window window)
        {
            // Start needs an existing destination and at least one checked clip. A null or empty
            // path fails Directory.Exists, so it is covered by this check.
            if (!Directory.Exists(DestinationDirectory))
            {
                return false;
            }

            return Clips.Any(c => c.IsChecked);
        }

        private void ExecuteStartReexportCommand(Window owner)
        {
            ReexportModel model = new ReexportModel
            {
                DestinationDirectory = DestinationDirectory,
                ReexportType = ReexportType
            };
            // Only the checked clips go forward, unwrapped back to their ExportClipModel and kept
            // in list order.
            model.Clips.AddRange(Clips.Where(c => c.IsChecked).Select(c => c.WrappedClip));
            ProcessReexportWindowViewModel vm = new ProcessReexportWindowViewModel(new ReexportService(_tucsonConfig), _modalDialogService, _dispatcher, model);
            // The selection window is closed before the progress dialog is shown modally, and a
            // null owner is skipped.
            owner?.Close();
            _modalDialogService.ShowModalDialog<ProcessReexportWindow>(vm);
        }

        /// <summary>
        /// Executed when the 'all' checkbox is checked, we want to mark all clips to be selected for export.
        /// </summary>
        public RelayCommand<bool> ToggleAllCommand { get; }

        /// <summary>
        /// The command to execute to select the destination directory.
        /// </summary>
        public RelayCommand SelectDestinationCommand { get; }

        public RelayCommand<Window> StartReexportCommand { get; }

        public List<ReexportClipModel> Clips { get; }

        public bool ShowWarning
        {
            get { return _showWarning; }
            set { Set(ref _showWarning, value); }
        }

        /// <summary>
        /// The destination directory selected by the user. Can be empty.
        /// </summary>
        public string DestinationDirectory
        {
            get { return _destinationDirectory; }
            set
            {
                // The disk check and the Start re-query run on every assignment, even when Set
                // finds the value unchanged.
                Set(ref _destinationDirectory, value);
                CheckLowDiskSpace();
                StartReexportCommand.RaiseCanExecuteChanged();
            }
        }

        public ReexportType ReexportType
        {
            get => _reexportType;
            set => Set(ref _reexportType, value);
        }


        private void ReexportModel_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(ReexportClipModel.IsChecked))
            {
                CheckLowDiskSpace();
                StartReexportCommand.RaiseCanExecuteChanged();
            }
        }

        private void ExecuteSelectDestinationCommand()
        {
            // A null result from the folder dialog keeps the current directory.
            DestinationDirectory = _commonGlobalWindowManager.ShowSelectFolderDialog(DestinationDirectory) ?? DestinationDirectory;
            CheckLowDiskSpace();
        }

        private bool CanExecuteToggleAllCommand(bool arg)
        {
            return true;
        }

        private void ExecuteToggleAllCommand(bool obj)
        {
            // Each assignment may raise an IsChecked change, so the warning and the Start button
            // can be refreshed once per clip rather than once in total.
            foreach (ReexportClipModel clip in Clips)
            {
                clip.IsChecked = obj;
            }
        }

        private void CheckLowDiskSpace()
        {
            string localDestinationDirectory = DestinationDirectory;
            // Clips without FileInfo are left out of the estimate. The query is lazy, so it is
            // evaluated both by Any and inside CheckDiskSpace.
            IEnumerable<FileInfo> selectedClips = Clips.Where(c => c.IsChecked && c.FileInfo != null).Select(c => c.FileInfo);

            // A missing destination, a destination that does not exist, or an empty selection
            // clears the warning without checking space.
            if (!localDestinationDirectory.HasValue()
                || !Directory.Exists(localDestinationDirectory)
                || !selectedClips.Any())
            {
                ShowWarning = false;
                return;
            }

            // The warning shows when CheckDiskSpace returns false for the destination and the
            // selected files.
            ShowWarning = !_fileIO.CheckDiskSpace(localDestinationDirectory, selectedClips, ESTIMATED_MAX_REEXPORT_FACTOR);
        }
    }
}
