using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.ExportPlayer.Controls.ExportPlayback;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Properties;
using Dranetia.Phoenix.ExportPlayer.Services.App;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser;
using Dranetia.Phoenix.ExportPlayer.Services.PlaybackManager;
using Dranetia.Phoenix.ExportPlayer.Views;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class ExportPlayerWindowViewModel : CommonViewModelBase
    {
        #region Constants and Fields

        /// <summary>
        /// Number of cells ever created. DoNavigate treats them as a 2x2 grid, with index = row * 2
        /// + column, so this count and that arithmetic must change together.
        /// </summary>
        private const int MAX_CELL_VIEW_MODELS = 4;
        /// <summary>
        /// Used both as the polling interval while PlayClip waits for an earlier load to finish and
        /// as the short pauses that let the loading indicator render before and after stopping the
        /// player.
        /// </summary>
        private const int DELAY_UI_UPDATE_MS = 50;

        private readonly ICommonGlobalWindowManager _globalWindowManager;
        private readonly IDispatcher _dispatcher;
        private readonly ISchedulerFactory _schedulerFactory;
        /// <summary>
        /// Filled once in CreateCellViewModels and never resized; SelectedCell and DoNavigate index
        /// into it directly, so it must hold all four cells before any key or command handler runs.
        /// </summary>
        private readonly List<ExportCellViewModel> _cellViewModels = new List<ExportCellViewModel>();
        private readonly IModalDialogService _modalDialogService;
        private readonly IFileParser _fileParser;
        private readonly IFileIO _fileIO;

        private bool _isOpeningFile;
        private bool _isFileLoaded;
        private bool _isLoading;
        private bool _isClosing;
        private bool _isValidatingSignature;
        /// <summary>
        /// Holds the password window while it is open and is reset to null by ClosePasswordWindow,
        /// so a non-null value means a password prompt is on screen.
        /// </summary>
        private Window _activePasswordWindow;
        private bool _invalidPasswordEntered;

        private readonly IExportModelFactory _exportModelFactory;
        private readonly IExportCellViewModelFactory _cellViewModelFactory;
        private readonly ILaunchParams _launchParams;
        private readonly ITucsonConfig _tucsonConfig;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Backing field of Export; replace it only through the property so that a previous zip
        /// model gets disposed.
        /// </summary>
        private ExportModel _exportInfo;
        private string _modeMenuItemText;
        /// <summary>
        /// These view flags start from the persisted settings, and CreateCellViewModels copies them
        /// into every new cell so the cells match the menu state from the start.
        /// </summary>
        private bool _isCameraInfoVisible = Settings.Default.ShowCameraInfo;
        private bool _isShowingAnalyticsDrawingDataOverlay = Settings.Default.ShowAnalyticsDrawingDataOverlay;
        private bool _isShowingSimpleMotionOverlay = Settings.Default.ShowSimpleMotionOverlay;
        private bool _isShowingOpteraImmersivePositionIndicator = Settings.Default.ShowOpteraImmersivePositionIndicator;
        private bool _isInNavigationMode;
        /// <summary>
        /// Starts at DateTime.MinValue so the first time-gated PlayClip call always sees a span far
        /// above one second and is accepted.
        /// </summary>
        private DateTime _lastCommandTime = DateTime.MinValue;
        private bool _isUseGpuDecodeEnabled = Settings.Default.UseGpuDecodeEnabled;

        #endregion Constants and Fields

        #region Initialization

        /// <summary>
        /// All commands are created before CreateCellViewModels, because that method starts
        /// HandleMultiMode, and IsMultiUpMode and the clip commands rely on PlaybackManager, which
        /// CreateCellViewModels assigns; reordering these steps would leave PlaybackManager null
        /// when first used.
        /// </summary>
        public ExportPlayerWindowViewModel(IDispatcher dispatcher,
            ICommonGlobalWindowManager globalWindowManager,
            IFileParser fileParser,
            ISchedulerFactory schedulerFactory,
            IModalDialogService modalDialogService,
            IExportModelFactory exportModelFactory,
            IExportCellViewModelFactory cellViewModelFactory,
            IFileIO fileIO,
            ILaunchParams launchParams,
            ITucsonConfig tucsonConfig,
            IMessenger messenger)
        {
            _globalWindowManager = globalWindowManager;
            _dispatcher = dispatcher;
            _fileParser = fileParser;
            _fileIO = fileIO;
            _schedulerFactory = schedulerFactory;
            _modalDialogService = modalDialogService;
            _exportModelFactory = exportModelFactory;
            _cellViewModelFactory = cellViewModelFactory;
            _launchParams = launchParams;
            _tucsonConfig = tucsonConfig;
            _messenger = messenger;

            // Starts with the single-view label; HandleMultiMode, which runs from
            // CreateCellViewModels, sets it again from the actual mode.
            ModeMenuItemText = PhoenixStrings.ExportPlayer_ViewMenu_ViewMultipleClips;

            OpenFileCommand = new RelayCommand<Window>(ExecuteOpenFileCommand);
            StartReexportCommand = new AsyncOneAtATimeCommand<Window>(ExecuteStartReexportCommand, CanExecuteStartReexportCommand);
            NextClipCommand = new AsyncDelegateCommand(ExecuteNextClipCommand, CanExecuteNextClipCommand);
            PreviousClipCommand = new AsyncDelegateCommand(ExecutePreviousClipCommand, CanExecutePreviousClipCommand);
            OpenAboutWindowCommand = new RelayCommand<Window>(ExecuteOpenAboutWindowCommand);
            CancelOpenFileCommand = new RelayCommand(ExecuteCancelOpenFileCommand);
            VerifyPasswordCommand = new RelayCommand<object[]>(ExecuteVerifyPasswordCommand, CanExecuteVerifyPasswordCommand);
            PlayVideoCommand = new AsyncOneAtATimeCommand(ExecutePlayVideoCommand);
            ClipSelectedCommand = new RelayCommand<ClipSelectedEventArgs>(ExecuteClipSelectedCommand);
            ToggleViewMultipleClipsCommand = new AsyncDelegateCommand(ExecuteToggleViewMultipleClipsCommand, CanExecuteToggleViewMultipleClipsCommand);
            ShowCameraInfoCommand = new RelayCommand(ExecuteShowCameraInfoCommand);
            SimpleMotionOverlayCommand = new RelayCommand(ExecuteSimpleMotionOverlayCommand);
            AnalyticsDrawingDataOverlayCommand = new RelayCommand(ExecuteAnalyticsDrawingDataOverlayCommand);
            OpteraImmersivePositionIndicatorCommand = new RelayCommand(ExecuteOpteraImmersivePositionIndicatorCommand);
            CellSelectedCommand = new RelayCommand<ExportCellViewModel>(ExecuteCellSelectedCommand);
            ToggleUseGpuDecodeCommand = new AsyncDelegateCommand(ExecuteToggleUseGpuDecodeCommand);


            // set up cells and register for messages
            CreateCellViewModels();
            // Key mappings reach this view model through the messenger; every handler below relies
            // on SelectedCell, which never yields null once the four cells exist.
            _messenger.Register<KeyMappingTriggered>(this, HandleKeyMappingTriggered);
        }

        /// <summary>
        /// Key-down events only start digital PTZ movement and then return. Every other press type
        /// goes through the navigation, PTZ-stop or playback branch; playback actions return at
        /// once, and anything that falls through ends in the mode switch at the bottom. So mode
        /// actions such as FullScreen or ClearAll fire only on the non-key-down event.
        /// </summary>
        private void HandleKeyMappingTriggered(KeyMappingTriggered message)
        {
            if (message.PressType == KeyMappingTriggered.KeyPressType.KeyDown)
            {
                // Digital PTZ movement starts on key down when we are not navigating between cells
                if (SelectedCell.IsDigitalPtzMode && !IsInNavigationMode)
                {
                    // Movement keys start here and are stopped by the matching non-key-down event
                    // in the PTZ branch below, which gives press-and-hold behaviour.
                    switch (message.Action)
                    {
                        case PhoenixAction.DigitalPtzLeft:
                            SelectedCell.DigitalPtzLeftCommand.ExecuteIfCan();
                            break;
                        case PhoenixAction.DigitalPtzRight:
                            SelectedCell.DigitalPtzRightCommand.ExecuteIfCan();
                            break;
                        case PhoenixAction.DigitalPtzUp:
                            SelectedCell.DigitalPtzUpCommand.ExecuteIfCan();
                            break;
                        case PhoenixAction.DigitalPtzDown:
                            SelectedCell.DigitalPtzDownCommand.ExecuteIfCan();
                            break;
                        case PhoenixAction.DigitalPtzZoomIn:
                            SelectedCell.DigitalPtzZoomInCommand.ExecuteIfCan(true);
                            break;
                        case PhoenixAction.DigitalPtzZoomOut:
                            SelectedCell.DigitalPtzZoomOutCommand.ExecuteIfCan(true);
                            break;
                    }
                }

                // Returning here keeps key-down events out of the mode switch below, so each mode
                // action runs once per press rather than once per phase.
                return;
            }
            else
            {
                // In navigation mode the arrow actions move the cell selection instead of
                // controlling playback or PTZ; DoNavigate itself does nothing outside multi-up
                // mode.
                if (_isInNavigationMode)
                {
                    switch (message.Action)
                    {
                        case PhoenixAction.Left:
                            DoNavigate(-1);
                            break;
                        case PhoenixAction.Right:
                            DoNavigate(1);
                            break;
                        case PhoenixAction.Up:
                            DoNavigate(0, -1);
                            break;
                        case PhoenixAction.Down:
                            DoNavigate(0, 1);
                            break;
                    }
                }
                else
                {
                    //Handle DigitalPtz
                    if (SelectedCell.IsDigitalPtzMode)
                    {
                        // Any PTZ movement key being released stops the current PTZ motion; Ptz
                        // may be null, in which case nothing happens.
                        switch (message.Action)
                        {
                            case PhoenixAction.DigitalPtzLeft:
                            case PhoenixAction.DigitalPtzRight:
                            case PhoenixAction.DigitalPtzUp:
                            case PhoenixAction.DigitalPtzDown:
                            case PhoenixAction.DigitalPtzZoomOut:
                            case PhoenixAction.DigitalPtzZoomIn:
                                SelectedCell.Ptz?.Stop();
                                break;
                        }
                    }
                    else
                    {
                        // Playback actions apply to the whole playback manager rather than to the
                        // selected cell, and each one returns so the mode switch below is skipped.
                        switch (message.Action)
                        {
                            case PhoenixAction.NextFrame:
                                PlaybackManager.StepForwardCommand.ExecuteIfCan();
                                return;
                            case PhoenixAction.PreviousFrame:
                                PlaybackManager.StepBackwardCommand.ExecuteIfCan();
                                return;
                            case PhoenixAction.FastForward:
                                // The started task is not awaited; RunAsync lets the key handler
                                // return immediately while the speed change completes.
                                PlaybackManager.FastForward().RunAsync();
                                return;
                            case PhoenixAction.FastReverse:
                                PlaybackManager.FastReverse().RunAsync();
                                return;
                            case PhoenixAction.FastForwardMax:
                                PlaybackManager.FastForward(true).RunAsync();
                                return;
                            case PhoenixAction.FastReverseMax:
                                PlaybackManager.FastReverse(true).RunAsync();
                                return;
                            case PhoenixAction.PlayPause:
                                PlaybackManager.PlayPauseCommand.ExecuteIfCan();
                                return;
                            case PhoenixAction.Reverse:
                                // The playback manager reports every reverse speed as FastReverse,
                                // so the key starts reverse play, or pauses it while it runs.
                                if (PlaybackManager.CurrentVcrMode != VcrMode.FastReverse)
                                {
                                    // A speed of -1 plays backwards at normal speed, the mirror of
                                    // Play(1.0) used for the Play action.
                                    PlaybackManager.Play((-1)).RunAsync();
                                }
                                else
                                {
                                    PlaybackManager.Pause().RunAsync();
                                }
                                return;
                            case PhoenixAction.Pause:
                                PlaybackManager.Pause().RunAsync();
                                return;
                            case PhoenixAction.Play:
                                PlaybackManager.Play(1.0).RunAsync();
                                return;
                            case PhoenixAction.NextClip:
                                NextClipCommand.ExecuteIfCan();
                                return;
                            case PhoenixAction.PreviousClip:
                                PreviousClipCommand.ExecuteIfCan();
                                return;
                            // Jump offsets follow the action names in seconds, for example 1800
                            // for thirty minutes and 3600 for an hour; negative values jump back
                            // and positive values jump forward.
                            case PhoenixAction.Jump30Seconds:
                                PlaybackManager.Jump((-30)).RunAsync();
                                return;
                            case PhoenixAction.Jump60Seconds:
                                PlaybackManager.Jump((-60)).RunAsync();
                                return;
                            case PhoenixAction.Jump30Minutes:
                                PlaybackManager.Jump((-1800)).RunAsync();
                                return;
                            case PhoenixAction.Jump1Hour:
                                PlaybackManager.Jump((-3600)).RunAsync();
                                return;
                            case PhoenixAction.Jump1HourForward:
                                PlaybackManager.Jump(3600).RunAsync();
                                return;
                            case PhoenixAction.Jump30MinutesForward:
                                PlaybackManager.Jump(1800).RunAsync();
                                return;
                            case PhoenixAction.Jump60SecondsForward:
                                PlaybackManager.Jump(60).RunAsync();
                                return;
                            case PhoenixAction.Jump30SecondsForward:
                                PlaybackManager.Jump(30).RunAsync();
                                return;

                        }
                    }
                }
            }

            // Mode and view actions, reached only by non-key-down events that no playback branch
            // above returned from.
            switch (message.Action)
            {
                // Navigation mode is a multi-up feature: in multi-up the key toggles it, and in
                // single-up the key forces it off, so it cannot stay on after leaving the grid.
                case PhoenixAction.MultiUpMode:
                    if (IsMultiUpMode)
                    {
                        IsInNavigationMode = !_isInNavigationMode;
                    }
                    else
                    {
                        IsInNavigationMode = false;
                    }
                    break;
                case PhoenixAction.DigitalPTZ:
                case PhoenixAction.DigitalPtzMode:
                    // Navigation and PTZ are kept mutually exclusive: if both are on, only
                    // navigation is switched off; otherwise PTZ is toggled and, when it ends up
                    // on, navigation is switched off.
                    if (SelectedCell.IsDigitalPtzMode && IsInNavigationMode)
                    {
                        // We only need to turn off navigation in this case.
                        IsInNavigationMode = false;
                    }
                    else
                    {
                        SelectedCell.ToggleDigitalPtzModeCommand.ExecuteIfCan();
                        if (SelectedCell.IsDigitalPtzMode)
                        {
                            IsInNavigationMode = false;
                        }
                    }
                    // Notify so that UI can update the state of items in the View Menu.
                    this.NotifyPropertyChanged(nameof(IsInPlaybackMode));
                    break;
                case PhoenixAction.FullScreen:
                    SelectedCell.ToggleMaximizeCellCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.Back:
                    // Back is marked handled only when it actually leaves a maximized cell, so
                    // other listeners still get Back when nothing is maximized.
                    if (SelectedCell.IsMaximized)
                    {
                        SelectedCell.ExitMaximizedCellCommand.ExecuteIfCan();
                        message.Handled = true;
                    }
                    break;
                // The flag is flipped first because the command reads it and pushes the new value
                // to the showing cells; reversing the two lines would push the old value.
                case PhoenixAction.AnalyticsOverlay:
                    IsShowingAnalyticsDrawingDataOverlay = !IsShowingAnalyticsDrawingDataOverlay;
                    AnalyticsDrawingDataOverlayCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.PTZTourOverlay:
                    IsShowingSimpleMotionOverlay = !IsShowingSimpleMotionOverlay;
                    SimpleMotionOverlayCommand.ExecuteIfCan();
                    break;
                // These two actions reuse the toggle command only when the mode differs from the
                // requested one, so pressing the key for the current mode does nothing.
                case PhoenixAction.SwitchToSingleView:
                    if (IsMultiUpMode)
                    {
                        ToggleViewMultipleClipsCommand.ExecuteIfCan();
                    }
                    break;
                case PhoenixAction.SwitchToMultipleView:
                    if (!IsMultiUpMode)
                    {
                        ToggleViewMultipleClipsCommand.ExecuteIfCan();

                    }
                    break;
                // Clearing cells is only offered in multi-up mode; in single-up mode these actions
                // are ignored.
                case PhoenixAction.ClearCell:
                    if (IsMultiUpMode)
                    {
                        SelectedCell.ClearClip().RunAsync();
                    }
                    break;
                case PhoenixAction.TakeSnapshot:
                    SelectedCell.TakeSnapshotCommand.ExecuteIfCan();
                    break;
                case PhoenixAction.ClearAll:
                    if (IsMultiUpMode)
                    {
                        ClearAllCells();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clamps a row or column to the 2x2 grid, so 2 becomes 1 and -1 becomes 0.
        /// </summary>
        private int ClampToGridRange(int value)
        {
            return Math.Max(Math.Min(value, 1), 0);
        }

        /// <summary>
        /// Moves the selection one step in the 2x2 grid without wrapping. For example, from index 1
        /// (row 0, column 1) with rowChange 1: row = clamp(0 + 1) = 1, column = clamp(1 + 0) = 1,
        /// target = 1 + 1 * 2 = 3. From index 0 with columnChange -1 the target stays 0, so nothing
        /// changes.
        /// </summary>
        private void DoNavigate(int columnChange = 0, int rowChange = 0)
        {
            if (!IsMultiUpMode)
            {
                return;
            }

            ExportCellViewModel vm = SelectedCell;
            // A maximized cell fills the view, so moving the selection away from it is blocked.
            if (vm?.IsMaximized == true)
            {
                return;
            }

            // SelectedCell falls back to cell 0, so vm is in practice always one of the four cells
            // and IndexOf yields 0 to 3.
            int currentIndex = vm == null ? 0 : _cellViewModels.IndexOf(vm);
            int currentRow = ClampToGridRange(currentIndex / 2 + rowChange) ;
            int currentColumn = ClampToGridRange(currentIndex % 2 + columnChange) + (currentRow * 2);
            if (currentColumn != currentIndex)
            {
                // The new cell is selected before the old one is cleared, so there is always a
                // selected cell; SelectedCell would otherwise fall back to cell 0 for a moment.
                _cellViewModels[currentColumn].IsSelected = true;
                if (vm != null)
                {
                    vm.IsSelected = false;
                }
            }

        }

        #endregion Initialization

        #region Properties

        /// <summary>
        /// Runs once after construction. In stand-alone mode it only clears the base temp directory
        /// used for extracted exports; otherwise, when launch parameters carry clips, it builds the
        /// export from them and plays the first one without the one-second gate, since nothing has
        /// played yet.
        /// </summary>
        public void DoStartupInit()
        {
            if (_launchParams.StandAloneMode)
            {
                ExportZipFileModel.DeleteBaseTempDirectory();
            }
            else if (_launchParams.Clips?.Count > 0)
            {
                Log.Debug("Setting Clip");
                // Export is set before IsFileLoaded so bindings that check both see a loaded state
                // with a model already present.
                Export = _exportModelFactory.CreateExportModel(_launchParams.ExportName, _launchParams.Clips);

                IsFileLoaded = true;
                PlayClip(new ExportClipModel(_launchParams.Clips[0]), false);
            }
        }

        /// <summary>
        /// A deferred LINQ query over the fixed cell list: every enumeration re-reads IsShowing, so
        /// after HandleMultiMode changes visibility the same property yields one cell in single-up
        /// and four in multi-up.
        /// </summary>
        public IEnumerable<ExportCellViewModel> ExportCellViewModels
            => _cellViewModels.Where(vm => vm.IsShowing);

        public bool StandAloneMode => _launchParams.StandAloneMode;

        /// <summary>
        /// Falls back to cell 0 when no cell is selected, so callers can dereference it without a
        /// null check.
        /// </summary>
        private ExportCellViewModel SelectedCell =>
            _cellViewModels.Where(vm => vm.IsSelected).FirstOrDefault() ?? _cellViewModels[0];

        #region Cell Navigation

        /// <summary>
        /// Any change also raises IsInPlaybackMode, which is derived from this flag.
        /// </summary>
        public bool IsInNavigationMode
        {
            get => _isInNavigationMode;
            set
            {
                if (Set(ref _isInNavigationMode, value))
                {
                    this.NotifyPropertyChanged(nameof(IsInPlaybackMode));
                }
            }
        }

        #endregion Cell Navigation

        /// <summary>
        /// True only when neither grid navigation nor digital PTZ is active, so key presses drive
        /// playback.
        /// </summary>
        public bool IsInPlaybackMode => !IsInNavigationMode && SelectedCell?.IsDigitalPtzMode != true;

        /// <summary>
        /// Determines if a file is completely loaded or not.
        /// If it is completely loaded this should be true.
        /// There will be cases where IsOpeningFile is set to true, but IsFileLoaded will be false.
        /// An example of this would be where the user wants to load a password protected export, and
        /// has opened the password input dialog but has not yet entered a password.
        /// </summary>
        public bool IsFileLoaded
        {
            get => _isFileLoaded;
            private set => Set(ref _isFileLoaded, value);
        }

        public bool IsCameraInfoVisible
        {
            get => _isCameraInfoVisible;
            set => Set(ref _isCameraInfoVisible, value);
        }

        public bool IsShowingAnalyticsDrawingDataOverlay
        {
            get => _isShowingAnalyticsDrawingDataOverlay;
            set => Set(ref _isShowingAnalyticsDrawingDataOverlay, value);
        }

        public bool IsShowingSimpleMotionOverlay
        {
            get => _isShowingSimpleMotionOverlay;
            set => Set(ref _isShowingSimpleMotionOverlay, value);
        }

        public bool IsShowingOpteraImmersivePositionIndicator
        {
            get => _isShowingOpteraImmersivePositionIndicator;
            set => Set(ref _isShowingOpteraImmersivePositionIndicator, value);
        }


        /// <summary>
        /// Determines if a file is being opened either by choice of user, in command line or by dragging in exports for opening.
        /// Need to separate this variable from the actualy loading of content from a video, since this can show the user progress
        /// indicator when opening a file which would be helpful for large files that have to be extracted.
        /// </summary>
        public bool IsOpeningFile
        {
            get => _isOpeningFile;
            set => Set(ref _isOpeningFile, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => Set(ref _isLoading, value);
        }

        public bool IsClosing
        {
            get => _isClosing;
            set => Set(ref _isClosing, value);
        }

        public bool InvalidPasswordEntered
        {
            get => _invalidPasswordEntered;
            set => Set(ref _invalidPasswordEntered, value);
        }

        public RelayCommand<Window> OpenFileCommand { get; private set; }

        public AsyncOneAtATimeCommand<Window> StartReexportCommand { get; private set; }

        public AsyncDelegateCommand NextClipCommand { get; private set; }

        public AsyncDelegateCommand PreviousClipCommand { get; private set; }

        public RelayCommand<Window> OpenAboutWindowCommand { get; private set; }

        public RelayCommand CancelOpenFileCommand { get; private set; }

        public RelayCommand<object[]> VerifyPasswordCommand { get; private set; }

        public AsyncOneAtATimeCommand PlayVideoCommand { get; private set; }

        public RelayCommand<ClipSelectedEventArgs> ClipSelectedCommand { get; private set; }

        /// <summary>
        /// Replacing the export disposes the previous model when it is an ExportZipFileModel, so a
        /// zip model must not be used after another value, including null, is assigned. Assigning
        /// the same instance again does nothing.
        /// </summary>
        public ExportModel Export
        {
            get => _exportInfo;

            private set
            {
                if (_exportInfo != value)
                {
                    (_exportInfo as ExportZipFileModel)?.Dispose();
                    _exportInfo = value;
                    this.NotifyPropertyChanged(nameof(Export));
                }
            }
        }

        /// <summary>
        /// The mode lives in the playback manager, so this property must not be read before
        /// CreateCellViewModels has created it. Turning multi-up off also ends navigation mode, and
        /// the change notice is raised on every set, even when the value is unchanged.
        /// </summary>
        public bool IsMultiUpMode
        {
            get { return PlaybackManager.IsMultiUpMode; }
            set
            {
                PlaybackManager.IsMultiUpMode = value;
                if (!value) IsInNavigationMode = false;
                this.NotifyPropertyChanged(nameof(IsMultiUpMode));
            }
        }

        public string ModeMenuItemText
        {
            get => _modeMenuItemText;
            set => Set(ref _modeMenuItemText, value);
        }

        public bool IsValidatingSignature
        {
            get => _isValidatingSignature;
            set => Set(ref _isValidatingSignature, value);
        }

        /// <summary>
        /// Only stores the flag; the decoder change reaches the cells and the settings through
        /// ToggleUseGpuDecodeCommand.
        /// </summary>
        public bool IsGpuDecodeEnabled
        {
            get => _isUseGpuDecodeEnabled;
            set
            {
                 Set(ref _isUseGpuDecodeEnabled, value);
            }
        }

        /// <summary>
        /// Created once in CreateCellViewModels over ExportCellViewModels and disposed in Cleanup.
        /// </summary>
        public ExportPlaybackManager PlaybackManager { get; private set; }

        #endregion

    #region Command Properties

    public AsyncDelegateCommand ToggleViewMultipleClipsCommand
    {
        get;
        private set;
    }
    public RelayCommand ShowCameraInfoCommand
    {
        get;
    }

    public RelayCommand SimpleMotionOverlayCommand
    {
        get;
    }

    public RelayCommand AnalyticsDrawingDataOverlayCommand
    {
        get;
    }

    public RelayCommand OpteraImmersivePositionIndicatorCommand
    {
        get;
    }
    public RelayCommand<ExportCellViewModel> CellSelectedCommand
    {
        get;
    }

        public AsyncDelegateCommand ToggleUseGpuDecodeCommand
        {
            get;
        }

        #endregion Command Properties

        /// <summary>
        /// Gets the clip in the single up mode.
        /// In single up mode only the first cell is showing, so its clip is the current one.
        /// Returns null in multi up mode.
        /// </summary>
        public ExportClipModel CurrentSingleUpClip
        {
            // In single-up mode this is the clip of the first showing cell, which is cell 0; in
            // multi-up mode it is null, which makes the single-up branches of the clip commands
            // and PlayClip treat no clip as current.
            get
            {
                if (!IsMultiUpMode)
                {
                    return ExportCellViewModels.FirstOrDefault().CurrentClip;
                }
                return null;
            }
        }



        #region Cleanup

        /// <summary>
        /// Detaches the cell PropertyChanged handlers before disposing the playback manager, so no
        /// cell event can reach a disposed manager through ExportCellViewModel_PropertyChanged.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            CleanUpPropertyWatchOnCellViewModels();
            PlaybackManager.Dispose();
        }

        #endregion Cleanup

        #region Command Implementations

        /// <summary>
        /// Runs as async void, so every failure must be caught here: any exception logs a warning
        /// and shows the load error, and the finally block always clears both busy flags, also when
        /// the user cancels the file dialog.
        /// </summary>
        private async void ExecuteOpenFileCommand(Window sourceWindow)
        {
            try
            {
                IsOpeningFile = true;

                const string filter = ".zip";
                string titleText = PhoenixStrings.ExportPlayerOpenFileDialogTitle;
                // The filter offers both .zip and .mkv files, matching the two cases handled by
                // the extension switch below.
                string filterText = $"{PhoenixStrings.ExportPlayerOpenFileDialogFilterText}|*.zip;*.mkv";

                string selectedFilePath = _globalWindowManager.ShowOpenFileDialog(titleText, filter, filterText);

                if (selectedFilePath.HasValue())
                {
                    FileInfo fileInfo = new FileInfo(selectedFilePath);

                    if (fileInfo.Exists)
                    {
                        // Multi-up mode is left first with HandleMultiMode(false), which resets
                        // the cells without starting the first clip of the export that is about to
                        // be replaced.
                        if (IsMultiUpMode)
                        {
                            // Handling for next and previous clip commands get enabled and runs all the clip in the MULTI_UP export.
                            // So, ideally we need to disable MULTI_UP mode when we open a new file.
                            IsMultiUpMode = false;
                            await HandleMultiMode(false);
                        }

                        // The extension is lower-cased, so .ZIP and .Mkv take the same paths as
                        // .zip and .mkv.
                        switch (fileInfo.Extension.ToLower())
                        {
                            case ".zip":
                                // The player is stopped and awaited before the old export is
                                // dropped. UnloadExport sets Export to null synchronously,
                                // disposing the old zip model, before its returned task is left to
                                // run, so OpenZipFile always starts with no previous export.
                                await StopPlayer();
                                UnloadExport().RunAsync();
                                await OpenZipFile(fileInfo, sourceWindow);
                                break;

                            case ".mkv":
                                await StopPlayer();
                                UnloadExport().RunAsync();
                                // An mkv file is read through the file parser and never becomes
                                // Export, so Export stays null: re-export stays disabled, and in
                                // single-up mode the next and previous commands report false
                                // because they need Export.
                                await _fileParser.Open(fileInfo);

                                // Only the first parsed clip is played, without the one-second
                                // gate; an mkv with no clips leaves IsFileLoaded false and shows
                                // no error.
                                if (_fileParser.Clips.Count > 0)
                                {
                                    IsFileLoaded = true;
                                    await PlayClip(new ExportClipModel(_fileParser.Clips[0]), false);
                                }
                                break;

                            default:
                                // invalid file type - show error
                                _globalWindowManager.ShowErrorDialog(
                                    CreateErrorDialogViewModel(PhoenixStrings.ExportPlayerInvalidFileFormatDialogTitle,
                                        PhoenixStrings.ExportPlayerInvalidFileFormatDialogMessage, sourceWindow));
                                break;
                        }
                    }
                    else
                    {
                        // file doesn't exist - show error
                        _globalWindowManager.ShowErrorDialog(
                            CreateErrorDialogViewModel(PhoenixStrings.ExportPlayerFileNotFoundDialogTitle,
                                PhoenixStrings.ExportPlayerFileNotFoundDialogMessage, sourceWindow));
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from the file dialog, the parser, zip loading or playback all end here
                // with the same generic loading error.
                Log.WarnException(e);
                _globalWindowManager.ShowErrorDialog(
                    CreateErrorDialogViewModel(PhoenixStrings.ExportPlayerErrorLoadingFileDialogTitle,
                        PhoenixStrings.ExportPlayerErrorLoadingFileDialogMessage, sourceWindow));
            }
            finally
            {
                IsLoading = false;
                IsOpeningFile = false;
            }
        }

        /// <summary>
        /// Re-export needs both a model and a finished load, so an encrypted zip awaiting its
        /// password, or an mkv with a null Export, keeps the command disabled.
        /// </summary>
        private bool CanExecuteStartReexportCommand(Window owner)
        {
            return Export != null && IsFileLoaded;
        }

        private async Task ExecuteStartReexportCommand(Window owner)
        {
            // Playback is paused before the modal re-export window opens, so the video does not
            // keep running behind it.
            await PlaybackManager.Pause();

            StartReexportWindowViewModel vm = new StartReexportWindowViewModel(Export, _globalWindowManager, _fileIO, _dispatcher, _modalDialogService, _tucsonConfig);
            _modalDialogService.ShowModalDialog<StartReexportWindow>(vm, owner);
        }

        private ErrorDialogViewModel CreateErrorDialogViewModel(string title, string msg, Window sourceWindow)
        {
            var vm = new ErrorDialogViewModel(title, msg, null, 300);
            // With an owner the dialog centres on it; with no owner it centres on the screen.
            vm.WindowStartupLocation = sourceWindow != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            vm.DialogOwner = sourceWindow;

            return vm;
        }

        /// <summary>
        /// Raises IsLoading for the duration of the stop and clears it in finally, so a failing
        /// stop cannot leave the loading indicator on.
        /// </summary>
        private async Task StopPlayer()
        {
            IsLoading = true;

            try
            {
                await PlaybackManager.StopPlayer();
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Expects the factory to return an ExportZipFileModel. Encrypted files stop at the
        /// password window, and loading continues in ExecuteVerifyPasswordCommand; plain files are
        /// loaded here and then go through signature validation.
        /// </summary>
        private async Task OpenZipFile(FileInfo fileInfo, Window sourceWindow)
        {
            Export = _exportModelFactory.CreateExportZipFileModel(fileInfo);
            var zipFile = Export as ExportZipFileModel;

            // Check to see if zip file is encrypted.
            // Will take care of determining using correct entry name based on file format version 
            zipFile.RefreshIsEncrypted();
            if (zipFile.IsEncrypted)
            {
                // Open and show the password input window.
                InvalidPasswordEntered = false;
                // InvalidPasswordEntered is reset before the window is created so a fresh prompt
                // never starts with an earlier error shown.
                _activePasswordWindow = _globalWindowManager.CreateWindow<ExportPasswordWindow>(this, sourceWindow);
                _modalDialogService.ShowModalDialog(_activePasswordWindow);
            }
            else
            {
                // Load content from export file.
                IsLoading = true;
                // Load runs on a worker thread so a large archive does not block the UI thread
                // while IsLoading shows progress.
                await Task.Run(() => { zipFile.Load(); });
                IsFileLoaded = zipFile.IsLoadSuccessful;

                // On failure IsLoading is cleared here because ValidateSignatureAndPromptToPlay,
                // which clears it on success, is not reached.
                if (IsFileLoaded)
                {
                    await ValidateSignatureAndPromptToPlay(zipFile, sourceWindow);
                }
                else
                {
                    IsLoading = false;

                    // Unload export
                    UnloadExport().RunAsync();

                    // Show error.
                    _globalWindowManager.ShowErrorDialog(
                        CreateErrorDialogViewModel(PhoenixStrings.ExportPlayerErrorLoadingFileDialogTitle,
                            PhoenixStrings.ExportPlayerErrorLoadingFileDialogMessage, sourceWindow));
                }
            }
        }

        /// <summary>
        /// Shared by the plain and the password path. It clears IsLoading and closes any password
        /// window before prompting; when the signature is missing it plays at once, otherwise it
        /// shows the tamper window in the mode given by the result and plays only if the user
        /// confirms with true, else unloads the export.
        /// </summary>
        private async Task ValidateSignatureAndPromptToPlay(ExportZipFileModel zipFile, Window sourceWindow)
        {
            IsValidatingSignature = true;
            try
            {
                // The signature check happens when this property is read, while
                // IsValidatingSignature is already true.
                ExportZipFileModel.TamperValidationResult result = zipFile.IsSignatureValid;

                IsLoading = false;
                // On the plain path there is no password window, so this call has no effect there.
                ClosePasswordWindow();
                if (result != ExportZipFileModel.TamperValidationResult.SignatureMissing)
                {
                    var tamperWindow = _globalWindowManager.CreateWindow<TamperValidationWindow>(null, sourceWindow);
                    tamperWindow.WindowMode = result;

                    bool? selection = _modalDialogService.ShowModalDialog(tamperWindow);
                    if (selection == true)
                    {
                        // The flag is cleared before playback starts so the validation indicator
                        // does not stay up during the clip load; the finally block clears it again
                        // on every path, including exceptions.
                        IsValidatingSignature = false;
                        await PlayFirstClip();
                    }
                    else
                    {
                        // Unload export
                        UnloadExport().RunAsync();  // Fire and forget
                    }
                }
                else
                {
                    IsValidatingSignature = false;

                    await PlayFirstClip();
                }
            }
            finally
            {
                IsValidatingSignature = false;
            }
        }

        private void ExecuteOpenAboutWindowCommand(Window owner)
        {
            _modalDialogService.ShowModalDialog<AboutWindow>(null, owner);
        }

        /// <summary>
        /// With no export, GetFirstClip is not called, the clip is null and PlayClip returns at
        /// once. The one-second gate applies here, so a second request within a second of the last
        /// accepted clip change is ignored.
        /// </summary>
        private Task PlayFirstClip()
        {
            ExportClipModel clip = Export?.GetFirstClip();

            return PlayClip(clip, true);
        }

        /// <summary>
        /// Loads one clip into playback. Asking for the clip already shown in single-up mode only
        /// seeks back to its start. Otherwise, when the gate is on, a request one second or less
        /// after the last accepted one is dropped; for example, with a change accepted at 0 s, a
        /// request at 0.8 s is ignored and one at 1.2 s goes ahead. Clips that do not exist are
        /// skipped without updating the time.
        /// </summary>
        public async Task PlayClip(ExportClipModel clip, bool enforceMinTimeBetween)
        {
            if (clip == null)
            {
                return;
            }

            // Equivalent to: not multi-up and the requested clip is already current. Seek failures
            // are only logged, because restarting the current clip is best effort.
            if (!(IsMultiUpMode || CurrentSingleUpClip != clip))
            {
                try
                {
                    PlaybackManager.SeekToStart();
                }
                catch (Exception e)
                {
                    Log.WarnException(e);
                }

                return;
            }


            TimeSpan timeSpan = DateTime.UtcNow - _lastCommandTime;
            if (enforceMinTimeBetween && timeSpan.TotalSeconds <= 1)
            {
                return;
            }

            // Do not send a command if the file doesn't exist. This is necessary
            // because even if the file doesn't exist the command may have been 
            // enabled :(
            if (clip.Exists)
            {
                // The time is taken before waiting, so requests arriving while this one waits for
                // an earlier load are already measured against it.
                _lastCommandTime = DateTime.UtcNow;

                // Polls until any earlier load has cleared IsLoading, so two clip loads never
                // overlap their stop and load steps.
                while (IsLoading)
                {
                    await Task.Delay(DELAY_UI_UPDATE_MS);
                }

                // Set the loading text and then delay for long enough to ensure that some
                // it is shown when we change the clip
                IsLoading = true;
                try
                {
                    await Task.Delay(DELAY_UI_UPDATE_MS);
                    await PlaybackManager.StopPlayer();
                    await Task.Delay(DELAY_UI_UPDATE_MS);
                    await PlaybackManager.LoadSingleClip(clip);
                    // CurrentSingleUpClip is computed from the first cell, so it must be raised by
                    // hand once the new clip is in place.
                    this.NotifyPropertyChanged(nameof(CurrentSingleUpClip));
                }
                catch (Exception e)
                {
                    // Empirically, this is fired if the user clicks "previous clip" or "next clip" so fast
                    // that it can't process all the clicks. Other possible exceptions are guarded against by
                    // the use of the AsyncOneAtATimeCommand.
                    Log.DebugException(e);
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Multi-up mode asks the manager for an earlier clip time; single-up mode asks the export
        /// for the neighbour of the current clip, where -1 means the previous clip and 1 the next.
        /// </summary>
        private bool CanExecutePreviousClipCommand()
        {
            if (IsMultiUpMode)
            {
                return PlaybackManager.GetDateTimeOfPreviousClip().HasValue;
            }

            return Export != null
                && Export.GetNextClip(CurrentSingleUpClip, -1) != null;
        }

        /// <summary>
        /// The guard is repeated because ClipEndReached calls ExecuteNextClipCommand directly,
        /// bypassing the command's own check; at the end of the list both methods therefore do
        /// nothing.
        /// </summary>
        private async Task ExecutePreviousClipCommand()
        {
            // TaskCanceledException from rapid repeated clicks is logged at debug level and
            // otherwise ignored; other exceptions are not caught here.
            if (CanExecutePreviousClipCommand())
            {
                try
                {
                    if (IsMultiUpMode)
                    {
                        await PlaybackManager.PreviousClip();
                    }
                    else
                    {
                        await PlayClip(Export.GetNextClip(CurrentSingleUpClip, -1), true);
                    }
                }
                catch (TaskCanceledException)
                {
                    Log.Debug("Task was cancelled. Expected when quickly clicking previous/next clip.");
                }
            }
        }

        /// <summary>
        /// Mirror of CanExecutePreviousClipCommand with direction 1.
        /// </summary>
        private bool CanExecuteNextClipCommand()
        {
            if (IsMultiUpMode)
            {
                return PlaybackManager.GetDateTimeOfNextClip().HasValue;
            }

            return Export != null
                && Export.GetNextClip(CurrentSingleUpClip, 1) != null;
        }

        private async Task ExecuteNextClipCommand()
        {
            if (CanExecuteNextClipCommand())
            {
                try
                {
                    if (IsMultiUpMode)
                    {
                        await PlaybackManager.NextClip();
                    }
                    else
                    {
                        await PlayClip(Export.GetNextClip(CurrentSingleUpClip, 1), true);
                    }
                }
                catch (TaskCanceledException)
                {
                    Log.Debug("Task was cancelled. Expected when quickly clicking previous/next clip.");
                }
            }
        }

        /// <summary>
        /// Pushes the window-level flag, as it stands when the command runs, into each cell that is
        /// currently showing; hidden cells are left as they were.
        /// </summary>
        private void ExecuteShowCameraInfoCommand()
        {
            ExportCellViewModels.ForEach(vm =>
            {
                vm.IsCameraInfoVisible = IsCameraInfoVisible;
            }
            );
        }

        private void ExecuteSimpleMotionOverlayCommand()
        {
            ExportCellViewModels.ForEach(vm =>
            {
                vm.IsShowingSimpleMotionOverlay = IsShowingSimpleMotionOverlay;
            }
            );
        }

        private void ExecuteAnalyticsDrawingDataOverlayCommand()
        {
            ExportCellViewModels.ForEach(vm =>
                {
                    vm.IsShowingAnalyticsDrawingDataOverlay = IsShowingAnalyticsDrawingDataOverlay;
                }
            );
        }

        private void ExecuteOpteraImmersivePositionIndicatorCommand()
        {
            ExportCellViewModels.ForEach(vm =>
            {
                vm.IsShowingOpteraImmersivePositionIndicator = IsShowingOpteraImmersivePositionIndicator;
            }
            );
        }

        /// <summary>
        /// The export is unloaded and awaited first, so the player is stopped before the decoder
        /// setting changes; afterwards Export is null and IsFileLoaded is false. The new value is
        /// written to the settings object and pushed to the showing cells.
        /// </summary>
        private async Task ExecuteToggleUseGpuDecodeCommand()
        {
            await UnloadExport();
            Settings.Default.UseGpuDecodeEnabled = IsGpuDecodeEnabled;
            ExportCellViewModels.ForEach(
                 vm =>
                 {
                     vm.IsUseGpuDecodeEnabled = IsGpuDecodeEnabled;
                 }
             );
        }

        /// <summary>
        /// Clears every cell first and then selects the given one, so exactly one cell is selected
        /// afterwards, even when the same cell is clicked again.
        /// </summary>
        private void ExecuteCellSelectedCommand(ExportCellViewModel obj)
        {
           _cellViewModels.ForEach(cell => cell.IsSelected = false);
            obj.IsSelected = true;

        }

        #region Verify Password

        /// <summary>
        /// Expects the password field at index 0 and the window at index 1. The command is enabled
        /// only when parameters are given, an export exists and the masked text is not empty.
        /// </summary>
        private bool CanExecuteVerifyPasswordCommand(object[] parameters)
        {
            if (parameters != null)
            {
                IHaveMaskedText passwordField = parameters.ExtractValue<IHaveMaskedText>(0);
                parameters.ExtractValue<Window>(1);

                if (Export != null && passwordField.MaskedText.HasValue())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs as async void and loads the zip with the given password on a worker thread. If the
        /// user cancelled meanwhile, it returns without touching any state, since the cancel
        /// command has already unloaded the export and closed the window.
        /// </summary>
        private async void ExecuteVerifyPasswordCommand(object[] parameters)
        {
            IHaveMaskedText passwordField = parameters.ExtractValue<IHaveMaskedText>(0);
            Window passwordWindow = parameters.ExtractValue<Window>(1);

            IsLoading = true;
            string password = passwordField.MaskedText;
            var exportFile = Export as ExportZipFileModel;

            await Task.Run(() => { exportFile.Load(password); });

            if (exportFile.IsLoadCancelled)
            {
                return;
            }

            IsFileLoaded = exportFile.IsLoadSuccessful;
            if (IsFileLoaded)
            {
                // Validate signature and prompt the user to start viewing.
                await ValidateSignatureAndPromptToPlay(exportFile, passwordWindow?.Owner);
                // ValidateSignatureAndPromptToPlay has already closed the window and cleared the
                // field, so this second call finds no window and does nothing.
                ClosePasswordWindow();
            }
            else
            {
                IsLoading = false;
                // The window stays open on a wrong password; the flag and OnInvalidPasswordEntered
                // let it show the error and accept another attempt.
                InvalidPasswordEntered = true;
                if (_activePasswordWindow is ExportPasswordWindow passwordInputWindow)
                {
                    passwordInputWindow.OnInvalidPasswordEntered();
                }
            }
        }

        /// <summary>
        /// Sets IsLoadCancelled so ExecuteVerifyPasswordCommand returns without changing state once
        /// its background load ends, then clears loading, unloads the export and closes the
        /// password window.
        /// </summary>
        private void ExecuteCancelOpenFileCommand()
        {
            if (Export is ExportZipFileModel exportFile)
            {
                exportFile.IsLoadCancelled = true;
            }

            IsLoading = false;
            // The returned stop task is not awaited, so the cancel command returns right away
            // while the player stops.
            UnloadExport();
            ClosePasswordWindow();
        }

        /// <summary>
        /// Resetting the field after closing makes later calls no-ops, so callers may call this
        /// more than once.
        /// </summary>
        private void ClosePasswordWindow()
        {
            // Close and dispose the password window
            if (_activePasswordWindow != null)
            {
                _globalWindowManager.CloseWindow(_activePasswordWindow);
                _activePasswordWindow = null;
            }
        }

        #endregion Verify Password

        /// <summary>
        /// Plays the first clip of the loaded export through the same one-second gate as the other
        /// clip commands.
        /// </summary>
        private Task ExecutePlayVideoCommand()
        {
            return PlayFirstClip();
        }

        /// <summary>
        /// Flips the mode first so HandleMultiMode sees the new value. The first clip auto-plays
        /// only when returning to single-up; entering multi-up passes false and leaves the cells
        /// empty.
        /// </summary>
        private async Task ExecuteToggleViewMultipleClipsCommand()
        {
            IsMultiUpMode = !IsMultiUpMode;
            await HandleMultiMode(!IsMultiUpMode);
        }

        /// <summary>
        /// The steps run in a fixed order: stop playback, unmaximize and clear the cells while the
        /// manager is unsubscribed, change which cells show, then re-initialise the manager, notify
        /// about the cell set, and only then optionally play the first clip.
        /// </summary>
        private async Task HandleMultiMode(bool playfirstClip = true)
        {
            ModeMenuItemText = IsMultiUpMode ? PhoenixStrings.ExportPlayer_ViewMenu_ViewSingleClips : PhoenixStrings.ExportPlayer_ViewMenu_ViewMultipleClips;
            await StopPlayer();
            UnmaximizeAllCells();
            // Unsubscribe and Initialize bracket the cell changes, so the manager is set up again
            // only after the visible set has been changed.
            PlaybackManager.Unsubscribe();
            ClearAllCells();
            if (IsMultiUpMode)
            {
                _cellViewModels.ForEach(vm => vm.IsShowing = true);
            }
            else
            {
                // Single-up mode hides every cell but the first and selects it. Multi-up mode shows
                // all four.
                _cellViewModels.Skip(1).ForEach(vm => vm.IsShowing = false);
                _cellViewModels.ForEach(vm => vm.IsSelected = vm.IsShowing);
            }
            // Multi-up mode leaves each cell's selection as it was; only single-up resets
            // selection, so the grid keeps the last selected cell.
            PlaybackManager.Initialize();
            
            this.NotifyPropertyChanged(nameof(ExportCellViewModels));
            // During construction Export is still null, so PlayFirstClip does nothing even though
            // the default argument is true.
            if (playfirstClip)
            {
                await PlayFirstClip();
            }
        }

        /// <summary>
        /// Each ClearClip task is started and not awaited, so this returns before the cells are
        /// actually empty.
        /// </summary>
        private void ClearAllCells()
        {
            _cellViewModels.ForEach(exportCellViewModel => exportCellViewModel.ClearClip().RunAsync());
        }

        /// <summary>
        /// Runs before mode changes so no cell stays maximized across a switch, which would also
        /// block DoNavigate.
        /// </summary>
        private void UnmaximizeAllCells()
        {
            _cellViewModels.ForEach(exportCellViewModel => exportCellViewModel.IsMaximized = false);
        }

        /// <summary>
        /// The mode can only be switched once a file has loaded, including an mkv whose Export is
        /// null.
        /// </summary>
        private bool CanExecuteToggleViewMultipleClipsCommand()
        {
            return IsFileLoaded;
        }

        /// <summary>
        /// Setting Export to null disposes a zip model. Both state changes happen synchronously
        /// before the returned stop task runs, so callers that do not await still see the export
        /// unloaded at once.
        /// </summary>
        public Task UnloadExport()
        {
            Export = null;
            IsFileLoaded = false;
            return PlaybackManager.StopPlayer();
        }

        /// <summary>
        /// Selecting a clip from the list only acts in single-up mode, and choosing the clip
        /// already shown is ignored here rather than restarting it the way PlayClip would.
        /// </summary>
        private async void ExecuteClipSelectedCommand(ClipSelectedEventArgs e)
        {
            if(IsMultiUpMode)
            {
                return;
            }

            if (CurrentSingleUpClip != e.Clip)
            {
                await PlayClip(e.Clip, true);
            }
        }

        #endregion Command Helper Methods


        /// <summary>
        /// Creates the four cells with the current view flags, with only cell 0 showing and
        /// selected, then builds the playback manager over the filtered ExportCellViewModels, hooks
        /// clip-end and property events, and runs HandleMultiMode without awaiting it to apply the
        /// starting mode.
        /// </summary>
        private void CreateCellViewModels()
        {
            //create the cell models
            for (int x = 0; x < MAX_CELL_VIEW_MODELS; x++)
            {
                var vm = _cellViewModelFactory.CreateExportCellViewModel();
                vm.IsCameraInfoVisible = IsCameraInfoVisible; //in case this has been set already, ensuring new cells have correct state
                vm.IsShowingAnalyticsDrawingDataOverlay = IsShowingAnalyticsDrawingDataOverlay;
                vm.IsShowingSimpleMotionOverlay = IsShowingSimpleMotionOverlay;
                vm.IsShowingOpteraImmersivePositionIndicator = IsShowingOpteraImmersivePositionIndicator;
                vm.IsUseGpuDecodeEnabled = IsGpuDecodeEnabled;
                vm.IsShowing = (x == 0); //only 0 is initially active
                vm.IsSelected = vm.IsShowing;
                _cellViewModels.Add(vm);
            }

            // The manager receives the deferred ExportCellViewModels query rather than the list,
            // so its contents follow each cell's IsShowing.
            PlaybackManager = new ExportPlaybackManager(ExportCellViewModels, _dispatcher, _schedulerFactory, SystemClock.Instance);

            PlaybackManager.ClipEndReached += ClipEndReached;
            SetUpPropertyWatchOnCellViewModels();

            // The first statements of HandleMultiMode, which set the menu text, run before this
            // call returns; its remaining work continues after the constructor has finished.
            HandleMultiMode().RunAsync();

            this.NotifyPropertyChanged(nameof(ExportCellViewModels));
        }


        /// <summary>
        /// In single-up mode the end of a clip moves to the next clip of the export, and at the
        /// last clip the next-clip guard makes this a no-op; multi-up mode leaves clip ends to the
        /// manager.
        /// </summary>
        private void ClipEndReached(object sender, EndReachedEventArgs e)
        {
            if (IsMultiUpMode)
            {
                return;
            }

            ExecuteNextClipCommand().RunAsync();
        }

        /// <summary>
        /// Paired with CleanUpPropertyWatchOnCellViewModels; both walk the same fixed list, so
        /// every handler added here is removed in Cleanup.
        /// </summary>
        private void SetUpPropertyWatchOnCellViewModels()
        {
            foreach (ExportCellViewModel cell in _cellViewModels)
            {
                cell.PropertyChanged += ExportCellViewModel_PropertyChanged;
            }
        }

        private void CleanUpPropertyWatchOnCellViewModels()
        {
            foreach (ExportCellViewModel cell in _cellViewModels)
            {
                cell.PropertyChanged -= ExportCellViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to IsExistingRecording changes. When a cell loses its recording, it waits
        /// one second and then checks whether every loaded cell is offline; when a recording comes
        /// back in multi-up while playing, it resumes at the current speed. As an async void
        /// handler it logs any exception instead of letting it escape.
        /// </summary>
        private async void ExportCellViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(ExportCellViewModel.IsExistingRecording)))
            {
                try
                {
                    var cellViewModel = (ExportCellViewModel)sender;

                    if (!cellViewModel.IsExistingRecording)
                    {
                        // The one-second delay gives other cells time to report their own
                        // recording state before the skip decision is made.
                        await Task.Delay(1000).ContinueWith(_ => CheckForSkipToNextClip());
                    }
                    else if (IsMultiUpMode && PlaybackManager.PlaybackSpeed != 0)
                    {
                        // A speed of 0 means paused, so playback resumes only when it was moving.
                        await PlaybackManager.PeformPlayWithCurrentPlaySpeed();
                    }
                }
                catch (Exception ex)
                {
                    Log.WarnException(ex);
                }
            }
        }

        /// <summary>
        /// Skips only when every cell that holds a clip is offline. For example, with three clips
        /// loaded and three offline it moves on, but with two offline it stays. When no cell holds
        /// a clip, both counts are 0 and it also moves on.
        /// </summary>
        private async Task CheckForSkipToNextClip()
        {
            int count = _cellViewModels.Count(ecvm => ecvm.CurrentClip != null);
            int offlineCount = _cellViewModels.Count(ecvm => ecvm.CurrentClip != null && ecvm.IsExistingRecording == false);

            if (count == offlineCount)
            {
                // The direction follows the play direction: a speed of zero or more goes to the
                // next clip, while reverse play goes to the end of the previous clip so it can
                // keep playing backwards.
                if (PlaybackManager.PlaybackSpeed >= 0)
                {
                    await PlaybackManager.NextClip();
                }
                else
                {
                    await PlaybackManager.GoToEndOfPreviousClip();
                }
            }
        }
    }
}
