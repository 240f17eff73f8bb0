/*
 * Backs a WPF dialog that confirms and starts an export of the current playlist. The constructor
 * resets the view state and then starts InitAsync without awaiting it; InitAsync builds the export
 * object from the playlist, checks whether this machine shares an IPv4 address with the system
 * device, reads protection settings and permissions, and fills in a size estimate. SetViewMode
 * recomputes ViewMode whenever the export object or the outcome changes, and ViewMode gates the
 * start, cancel and copy commands. Those commands also read the name TextBox and the masked
 * password controls, which the view passes in as an object array. Starting sends either a plain
 * export request or an alternate-location one and switches the dialog to success or failure; a
 * separate command copies player executables into the alternate folder on a background task and
 * blocks start and cancel while it runs.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Resources;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Transport;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// All bindable state changes through Set, which raises the change notification. Where a setter
    /// checks Set's bool result, dependent work runs only when the value actually changed.
    /// </summary>
    public class StartExportDialogViewModel : SeViewModelBase
    {
        private readonly ExportViewModel _exportViewModel;
        /// <summary>
        /// Is true only while an add-export request is in flight. CanExecuteStartExportCommand
        /// checks it, so a second click cannot submit the same export twice.
        /// </summary>
        private bool _isExportStarting;
        private bool _isExportStarted;

        /// <summary>
        /// Holds the most recent player copy task. It stays null until the first copy, and
        /// IsPlayerCopyInProgress reads it to disable start, cancel and copy.
        /// </summary>
        private Task<bool> _copyingPlayerTask;

        private readonly IGlobalWindowManager _globalWindowManager;
        /// <summary>
        /// Starts true so the view shows the loading state before InitAsync reaches
        /// SetSerNewExport.
        /// </summary>
        private bool _isLoading = true;
        private string _name;
        private ISerNewExport _serNewExport;
        private bool _forceProtectEnabled;
        private bool _protectEnabled;
        private ReadOnlyCollection<ExportClipModel> _skippedExportClips;
        private StartExportDialogViewMode _viewMode;
        /// <summary>
        /// The constructor's call to InitialViewMode replaces this value with an empty string
        /// before the first SetViewMode. Without that reset, the non-empty message would send the
        /// dialog straight to EXPORT_FAILED.
        /// </summary>
        private string _exportResultMessage = PhoenixStrings.ExportSuccessfullyStartedLabel;
        private bool _isAllInOne;
        private bool _isEstimating;
        private bool _hasEstimateExportPermission;
        private ExportEstimateModel _exportEstimate;
        private int _estimateSize;
        private TimeSpan _exportClipLength;
        private bool _hasTooLargeClip;
        private readonly ISecurityManager _securityManager;
        private readonly IDispatcher _dispatcher;
        private bool _showAlternateLocation;
        private bool _showCopyProgressSpinner;
        private bool _showCopyFailedIcon;
        private bool _showCopySucceededIcon;
        private bool _showRetryButton;
        /// <summary>
        /// Starts empty rather than null. ExecuteBrowseCommand passes it to the folder dialog as
        /// the starting path.
        /// </summary>
        private string _alternateFolderPath = string.Empty;
        private bool _exportAlternateLocation;
        private string _alternateLocationUsername = string.Empty;
        private bool _exportTamperValidation;
        private bool _passwordHasError;
        private string _passwordError;
        /// <summary>
        /// Starts true so no mismatch indicator shows before the user types anything.
        /// </summary>
        private bool _passwordsMatch = true;
        private bool _confirmPassModified;
        private bool _canTamperValidation;

        public AsyncDelegateCommand<object> StartExportCommand { get; private set; }
        public RelayCommand<Window> CancelStartExportCommand { get; private set; }
        public RelayCommand<Window> ExportStartedViewArchivesCommand { get; private set; }
        public RelayCommand<Window> ExportStartedCloseDialogCommand { get; private set; }
        public RelayCommand BrowseCommand { get; private set; }
        public AsyncDelegateCommand CopyVxPlayerCommand { get; private set; }
        public RelayCommand ExportStartedRetryCommand { get; private set; }
        public RelayCommand<object> EvaluatePasswords { get; }

        public StartExportDialogViewModel(IGlobalWindowManager globalWindowManager, ISecurityManager securityManager, IDispatcher dispatcher, ExportViewModel exportViewModel, string initialName = null)
        {
            // Both the view model and its playlist are required, because SetViewMode and
            // PlaylistEstimateSize read the playlist without further null checks.
            if (exportViewModel == null || exportViewModel.ExportPlaylist == null)
            {
                throw new NullReferenceException("exportViewModel and exportViewModel.ExportPlaylist cannot be null.");
            }
            _exportViewModel = exportViewModel;
            _globalWindowManager = globalWindowManager;
            _name = initialName;
            _securityManager = securityManager;
            _dispatcher = dispatcher;

            // The commands must exist before InitialViewMode runs. The ViewMode setter calls
            // RaiseCanExecuteChanged on three of them, which would fail on null commands.
            StartExportCommand = new AsyncDelegateCommand<object>(ExecuteStartExportCommand, CanExecuteStartExportCommand);
            CancelStartExportCommand = new RelayCommand<Window>(ExecuteCancelStartExportCommand, CanExecuteCancelStartExportCommand);
            ExportStartedViewArchivesCommand = new RelayCommand<Window>(ExecuteExportStartedViewArchivesCommand);
            ExportStartedCloseDialogCommand = new RelayCommand<Window>(ExecuteExportStartedCloseDialogCommand);
            BrowseCommand = new RelayCommand(ExecuteBrowseCommand);
            CopyVxPlayerCommand = new AsyncDelegateCommand(ExecuteCopyVxPlayerCommandAsync, CanExecuteCopyVxPlayerCommand);
            ExportStartedRetryCommand = new RelayCommand(ExecuteExportStartedRetryCommand);
            EvaluatePasswords = new RelayCommand<object>(ExecuteEvaluatePasswords);

            CanTamperValidation = true;
            InitialViewMode();
            // Runs fire-and-forget, so the constructor returns while the export object,
            // permissions and estimate are still loading; the bound properties update as each
            // await completes.
            InitAsync().RunAsync();
        }

        /// <summary>
        /// The order matters. SetSerNewExport runs first because every later step reads
        /// SerNewExport.SystemId, and the all-in-one check must finish before
        /// AlternateExportLocationValid can judge non-UNC paths.
        /// </summary>
        private async Task InitAsync()
        {
            await SetSerNewExport();
            await InitializeAllInOne();

            // The && short-circuits, so the permission query is skipped entirely on older versions
            // and the alternate location stays hidden.
            ShowAlternateLocation = SerCoreSupportedVersion.SerenityVersion >= SerConstants.SERENITY_VERSION_54 &&
                                    await _exportViewModel.ExportSerenityManager.CheckHasAddExportToPermission(SerNewExport.SystemId);

            // Protection settings are fetched only when a system id is present; a null result
            // counts as both flags off. Tamper validation is switched on by default whenever the
            // system forces protection.
            if (SerNewExport.SystemId.HasValue())
            {
                var exportAdmin = await _exportViewModel.ExportSerenityManager.GetSerExportsAsync(SerNewExport.SystemId);
                ForceProtectEnabled = exportAdmin?.ForceProtectEnabled ?? false;
                ProtectEnabled = exportAdmin?.ProtectEnabled ?? false;
                ExportTamperValidation = ForceProtectEnabled;
            }

            var hasPermission = await _exportViewModel.ExportSerenityManager.CheckHasAddEstimateExportRequestPermissionAsync(SerNewExport.SystemId);
            HasEstimateExportPermission = hasPermission;
            if (HasEstimateExportPermission)
            {
                IsEstimating = true;
                try
                {
                    // Uses the playlist's own estimate when it is positive, or when the clips
                    // report an error. For example, a playlist estimate of 0 with HasError true
                    // copies 0 into EstimateSize and makes no server call.
                    if (PlaylistEstimateSize > 0 || _exportViewModel.ExportPlaylist.Clips.HasError)
                    {
                        //We already had an estimate prepared by getting some information from the ExportViewModel
                        EstimateSize = PlaylistEstimateSize;
                        ExportClipLength = _exportViewModel.ExportPlaylist.Clips.TotalTimeSpan;
                        HasTooLargeClip = _exportViewModel.ExportPlaylist.Clips.HasTooLargeClip;
                    }
                    else
                    {
                        // Get the quick estimate from Serenity
                        ExportEstimate = _exportViewModel.ExportEstimate;
                        if (ExportEstimate != null)
                        {
                            EstimateSize = ExportEstimate.Size;
                            ExportClipLength = ExportEstimate.ClipLength;
                            HasTooLargeClip = ExportEstimate.TooLarge;
                        }
                        else
                        {
                            // Calculate the export estimate from Serenity
                            await GetExportEstimate();
                        }
                    }
                    
                    // IsEstimating is cleared on both the success path and the exception path. Any
                    // exception is logged and swallowed, so the estimate fields keep whatever
                    // values were set before the failure.
                    IsEstimating = false;
                }
                catch (Exception e)
                {
                    IsEstimating = false;
                    Log.DebugException(e);
                }
            }
        }

        /// <summary>
        /// Sets IsAllInOne to true when an IPv4 unicast address on an active Ethernet or Wi-Fi
        /// adapter that has a gateway equals the system device's Ip text. The result is false when
        /// there is no device or no address matches.
        /// </summary>
        private async Task InitializeAllInOne()
        {
            var dvrs = await _securityManager.SerSystem.GetSystemDeviceAsync();
            if (dvrs == null)
            {
                IsAllInOne = false;
                return;
            }

            var interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (System.Net.NetworkInformation.NetworkInterface n in interfaces)
            {
                if (n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet ||
                    n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)
                {
                    if (n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                    {
                        // The Where predicate ignores its element and tests the adapter's gateway
                        // count. Either every address of the adapter is examined or none is.
                        foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in n.GetIPProperties().UnicastAddresses.Where(uniIpAddrInfo => n.GetIPProperties().GatewayAddresses.Count > 0))
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                // The comparison is an exact string equality between the address
                                // text and dvrs.Ip.
                                if (ip.Address.ToString() == dvrs.Ip)
                                {
                                    IsAllInOne = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            IsAllInOne = false;
        }

        /// <summary>
        /// Creates the export object from the playlist, the current Name and a list that the
        /// manager call receives for skipped clips. A non-empty list is exposed read-only; an empty
        /// one becomes null so the view can hide it.
        /// </summary>
        private async Task SetSerNewExport()
        {
            IsLoading = true;
            try
            {
                var skippedClips = new System.Collections.Generic.List<ExportClipModel>();
                // If no manager is present, SerNewExport keeps its previous value, which is null
                // on first load.
                if (_exportViewModel.ExportSerenityManager != null)
                {
                    SerNewExport = await _exportViewModel.ExportSerenityManager.CreateSerNewExportFromExportPlaylistModel(
                        _exportViewModel.ExportPlaylist, 
                        Name, 
                        skippedClips, 
                        true);
                }

                if (skippedClips.Count > 0)
                {
                    SkippedExportClips = new ReadOnlyCollection<ExportClipModel>(skippedClips);
                }
                else
                {
                    SkippedExportClips = null;
                }
            }
            finally
            {
                // Runs in finally so the dialog leaves the loading state even if creating the
                // export throws.
                SetViewMode();
                IsLoading = false;
            }
        }

        #region viewmodel properties

        public ExportViewModel ExportViewModel => _exportViewModel;

        public ISerNewExport SerNewExport
        {
            get { return _serNewExport; }
            private set
            {
                // Recomputes the view only on a real change, because clips missing from the new
                // export must turn the dialog into EXPORT_FAILED.
                if (Set("SerNewExport", ref _serNewExport, value))
                {
                    SetViewMode();
                }
            }
        }

        public bool IsExportStarted
        {
            get { return _isExportStarted; }
            private set { Set("IsExportStarted", ref _isExportStarted, value); }
        }

        public bool IsAllInOne
        {
            get { return _isAllInOne; }
            private set { Set("IsAllInOne", ref _isAllInOne, value); }
        }

        public bool ShowAlternateLocation
        {
            get { return _showAlternateLocation; }
            private set { Set("ShowAlternateLocation", ref _showAlternateLocation, value); }
        }

        public bool ShowCopyProgressSpinner
        {
            get { return _showCopyProgressSpinner; }
            private set { Set("ShowCopyProgressSpinner", ref _showCopyProgressSpinner, value); }
        }

        public bool ShowCopyFailedIcon
        {
            get { return _showCopyFailedIcon; }
            private set { Set("ShowCopyFailedIcon", ref _showCopyFailedIcon, value); }
        }

        public bool ShowCopySucceededIcon
        {
            get { return _showCopySucceededIcon; }
            private set { Set("ShowCopySucceededIcon", ref _showCopySucceededIcon, value); }
        }

        public bool ShowRetryButton
        {
            get { return _showRetryButton; }
            private set { Set("ShowRetryButton", ref _showRetryButton, value); }
        }

        public string Name
        {
            get { return _name; }
            private set { Set("Name", ref _name, value); }
        }

        public string ExportResultMessage
        {
            get { return _exportResultMessage; }
            private set { Set("ExportResultMessage", ref _exportResultMessage, value); }
        }

        public string AlternateFolderPath
        {
            get { return _alternateFolderPath; }
            set
            {
                // AlternateExportLocationValid is computed from this path, so its binding is told
                // to re-read it.
                if (Set("AlternateFolderPath", ref _alternateFolderPath, value))
                {
                    NotifyPropertyChanged(nameof(AlternateExportLocationValid));
                }
            }
        }

        public bool ExportAlternateLocation
        {
            get { return _exportAlternateLocation; }
            set
            {
                Set("ExportAlternateLocation", ref _exportAlternateLocation, value);
                // PasswordObscured depends on this flag, so its binding is refreshed too.
                NotifyPropertyChanged(nameof(PasswordObscured));
            }
        }

        public string AlternateLocationUsername
        {
            get { return _alternateLocationUsername; }
            set { Set("AlternateLocationUsername", ref _alternateLocationUsername, value); }
        }

        public bool ExportTamperValidation
        {
            get { return _exportTamperValidation; }
            set { Set("ExportTamperValidation", ref _exportTamperValidation, value); }
        }

        public bool PasswordHasError
        {
            get { return _passwordHasError; }
            private set { Set("PasswordHasError", ref _passwordHasError, value); }
        }

        public string PasswordError
        {
            get { return _passwordError; }
            private set { Set("PasswordError", ref _passwordError, value); }
        }

        public bool PasswordsMatch
        {
            get { return _passwordsMatch; }
            private set { Set("PasswordsMatch", ref _passwordsMatch, value); }
        }

        public bool ConfirmPassModified
        {
            get { return _confirmPassModified; }
            set { Set("ConfirmPassModified", ref _confirmPassModified, value); }
        }

        public bool CanTamperValidation
        {
            get { return _canTamperValidation; }
            private set { Set("CanTamperValidation", ref _canTamperValidation, value); }
        }

        public bool ForceProtectEnabled
        {
            get { return _forceProtectEnabled; }
            private set { Set("ForceProtectEnabled", ref _forceProtectEnabled, value); }
        }

        public bool ProtectEnabled
        {
            get { return _protectEnabled; }
            private set
            {
                Set("ProtectEnabled", ref _protectEnabled, value);
                NotifyPropertyChanged(nameof(PasswordObscured));
            }
        }

        /// <summary>
        /// Returns a fixed mask when the system's own protection applies, meaning ProtectEnabled is
        /// on and no alternate location is used, and null otherwise. In the same case
        /// CanExecuteStartExportCommand lets the password boxes stay empty.
        /// </summary>
        public string PasswordObscured
        {
            get
            {
                if (!ProtectEnabled || ExportAlternateLocation)
                {
                    return null;
                }
                return "••••••••";
            }
        }

        public ReadOnlyCollection<ExportClipModel> SkippedExportClips
        {
            get { return _skippedExportClips; }
            private set { Set("SkippedExportClips", ref _skippedExportClips, value); }
        }

        public StartExportDialogViewMode ViewMode
        {
            get { return _viewMode; }
            private set
            {
                // Every one of these three commands requires CONFIRMATION, so each must re-query
                // its CanExecute when the mode changes.
                if (Set("ViewMode", ref _viewMode, value))
                {
                    StartExportCommand.RaiseCanExecuteChanged();
                    CopyVxPlayerCommand.RaiseCanExecuteChanged();
                    CancelStartExportCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set { Set("IsLoading", ref _isLoading, value); }
        }

        public bool HasEstimateExportPermission
        {
            get => _hasEstimateExportPermission;
            set => Set("HasEstimateExportPermission", ref _hasEstimateExportPermission, value);
        }

        public bool IsEstimating
        {
            get
            {
                return _isEstimating;
            }
            private set
            {
                Set("IsEstimating", ref _isEstimating, value);
            }
        }

        public ExportEstimateModel ExportEstimate { get => _exportEstimate; set => Set("ExportEstimate", ref _exportEstimate, value); }
        public int EstimateSize
        {
            get => _estimateSize;
            set => Set("EstimateSize", ref _estimateSize, value);
        }
        public TimeSpan ExportClipLength
        {
            get => _exportClipLength;
            set => Set("ExportClipLength", ref _exportClipLength, value);
        }
        public bool HasTooLargeClip
        {
            get => _hasTooLargeClip;
            set => Set("HasTooLargeClip", ref _hasTooLargeClip, value);
        }
        public int PlaylistEstimateSize
        {
            // Read from the playlist on every access rather than cached.
            get => _exportViewModel.ExportPlaylist.Clips.TotalPlaylistSizeEstimate;
        }

        #endregion viewmodel properties

        #region commands

        /// <summary>
        /// The parameter is an object array: [0] is the name TextBox, [1] the password control and
        /// [2] the confirmation control. Null means the binding is not ready yet, and the command
        /// stays disabled.
        /// </summary>
        private bool CanExecuteStartExportCommand(object parameter)
        {
            if (parameter == null)
            {
                return false;
            }
            if (ViewMode != StartExportDialogViewMode.CONFIRMATION || _isExportStarting || IsPlayerCopyInProgress())
            {
                return false;
            }

            object[] values = (object[])parameter;
            var name = ((TextBox)values[0]).Text;
            var passwordControl = (IHaveMaskedText)values[1];
            var confirmPasswordControl = (IHaveMaskedText)values[2];

            // Both password boxes are required only when tamper validation is on and no
            // system-side password applies. For example, with ProtectEnabled true and no alternate
            // location, empty boxes still allow the export.
            if (ExportTamperValidation)
            {
                if (!ProtectEnabled || ExportAlternateLocation)
                {
                    if (string.IsNullOrEmpty(passwordControl.MaskedText) || string.IsNullOrEmpty(confirmPasswordControl.MaskedText))
                    {
                        return false;
                    }
                }
            }

            if (ExportAlternateLocation && !AlternateExportLocationValid)
            {
                return false;
            }

            // Finally requires a non-empty name and an export object with at least one clip.
            return name.HasValue() && (SerNewExport != null) && SerNewExport.Export_Clips != null && SerNewExport.Export_Clips.Count > 0;
        }

        private bool CanExecuteCopyVxPlayerCommand()
        {
            if (ViewMode != StartExportDialogViewMode.CONFIRMATION || IsPlayerCopyInProgress())
            {
                return false;
            }

            // This also disables copying whenever ExportAlternateLocation is off, because validity
            // is false in that case.
            if (!AlternateExportLocationValid)
            {
                return false;
            }

            return true;
        }

        private bool CanExecuteCancelStartExportCommand(Window parameter)
        {
            // Cancel stays disabled during a player copy, so the window cannot close while the
            // background copy writes files.
            return ViewMode == StartExportDialogViewMode.CONFIRMATION && !IsPlayerCopyInProgress();
        }

        /// <summary>
        /// Valid only when alternate export is on and the path parses as an absolute URI. Unless
        /// this machine is all-in-one, the path must also be a UNC path. For example, C:\Exports is
        /// valid only when IsAllInOne is true, while a path starting with \\ passes either way.
        /// </summary>
        public bool AlternateExportLocationValid
        {
            get
            {
                var result = false;

                if (ExportAlternateLocation)
                {
                    result = Uri.TryCreate(AlternateFolderPath, UriKind.Absolute, out _);
                    if (result && !IsAllInOne && !AlternateFolderPath.StartsWith(@"\\", StringComparison.Ordinal))
                    {
                        result = false;
                    }
                }

                return result;
            }
        }

        private async Task ExecuteStartExportCommand(object parameter)
        {
            object[] values = (object[])parameter;
            var name = ((TextBox)values[0]).Text;
            var passwordControl = (IHaveMaskedText)values[1];
            var confirmPasswordControl = (IHaveMaskedText)values[2];

            PasswordHasError = false;
            PasswordError = null;
            // Mismatch is checked only when both boxes have text. A mismatch sets the error and
            // returns before any export state changes, so the dialog stays in CONFIRMATION.
            if (ExportTamperValidation && !string.IsNullOrEmpty(passwordControl.MaskedText) && !string.IsNullOrEmpty(confirmPasswordControl.MaskedText))
            {
                if (passwordControl.MaskedText != confirmPasswordControl.MaskedText)
                {
                    PasswordHasError = true;
                    PasswordError = PhoenixStrings.ExportConfirmPasswordNotMatchWarningLabel;
                    return;
                }
            }
            Name = name;
            // The display Name keeps the raw text, while the export name gets each of \ / : * ? "
            // < > | replaced by a hyphen. For example, Lobby 1/2 becomes Lobby 1-2.
            var fileNameStr = Regex.Replace(name, @"[\\\/:\*\?""<>|]", "-"); //strip illegal filename characters
            SerNewExport.Name = fileNameStr;

            if (ExportTamperValidation)
            {
                // This may be an empty string when the boxes were allowed to stay empty; the plain
                // branch below clears it when the system forces protection.
                SerNewExport.Protect = confirmPasswordControl.MaskedText;
            }
            _isExportStarting = true;
            try
            {
                // Starts as an internal error, so any path that skips both requests still counts
                // as a failure.
                AddExportResultType addExportResult = AddExportResultType.SerenityInternalError;
                if (ExportAlternateLocation && !AlternateFolderPath.IsNullOrWhitespace())
                {
                    // A null result ends the command silently. The finally block still re-enables
                    // start, and the dialog stays in CONFIRMATION.
                    var serNewExportTo = await _exportViewModel.ExportSerenityManager.CreateNewExportToFromNewExport(SerNewExport);
                    if (serNewExportTo == null)
                    {
                        return;
                    }

                    //fill out the AlternateLocation
                    serNewExportTo.AlternateLocation.Path = AlternateFolderPath;
                    // The array's fourth element is read only here, so the view must supply it for
                    // alternate-location exports.
                    var alternateExportPasswordControl = (IHaveMaskedText)values[3];
                    // Sends no credentials without a username, a username alone when the password
                    // box is empty, and both otherwise.
                    if (string.IsNullOrEmpty(AlternateLocationUsername))
                    {
                        serNewExportTo.AlternateLocation.Username = null;
                        serNewExportTo.AlternateLocation.Password = null;
                    }
                    else if (string.IsNullOrEmpty(alternateExportPasswordControl.MaskedText))
                    {
                        serNewExportTo.AlternateLocation.Username = AlternateLocationUsername;
                        serNewExportTo.AlternateLocation.Password = null;
                    }
                    else
                    {
                        serNewExportTo.AlternateLocation.Username = AlternateLocationUsername;
                        serNewExportTo.AlternateLocation.Password = alternateExportPasswordControl.MaskedText;
                    }
                    addExportResult = await _exportViewModel.ExportSerenityManager.SendAddExportRequest(serNewExportTo, true);
                }
                else
                {
                    // When the system both enables and forces protection, the request carries no
                    // password of its own.
                    if (ForceProtectEnabled && ProtectEnabled)
                    {
                        SerNewExport.Protect = null;
                    }
                    addExportResult = await _exportViewModel.ExportSerenityManager.SendAddExportRequest(SerNewExport, true);
                }
                // A bad location and all other failures show different messages, and both offer
                // Retry; only Success marks the export as started.
                if (addExportResult == AddExportResultType.NewExportLocationInvalid)
                {
                    ExportResultMessage = PhoenixStrings.ExportLocationFailureMessage;
                    ShowRetryButton = true;
                }
                else if (addExportResult != AddExportResultType.Success)
                {
                    ExportResultMessage = PhoenixStrings.ServerFailedMessage;
                    ShowRetryButton = true;
                }
                else
                {
                    ExportResultMessage = PhoenixStrings.ExportSuccessfullyStartedLabel;
                    ShowRetryButton = false;
                    IsExportStarted = true;
                }
                // Success sets IsExportStarted, so SetViewMode picks EXPORT_SUCCESS. A failure
                // leaves a non-empty message, so it picks EXPORT_FAILED.
                SetViewMode();
            }
            finally
            {
                _isExportStarting = false;
                // Re-queried here because _isExportStarting has no setter that would do it.
                StartExportCommand.RaiseCanExecuteChanged();
            }
        }

        private bool IsPlayerCopyInProgress()
        {
            return _copyingPlayerTask != null && !_copyingPlayerTask.IsCompleted;
        }

        private void ExecuteCancelStartExportCommand(Window window)
        {
            if (window != null)
            {
                window.Close();
            }
        }

        private void ExecuteExportStartedViewArchivesCommand(Window window)
        {
            if (window != null)
            {
                window.Close();
            }
            // Opens the archive window even when no window was passed.
            _globalWindowManager.ShowExportArchiveWindow();
        }

        private void ExecuteExportStartedCloseDialogCommand(Window window)
        {
            if (window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// The indices here differ from the start command's: [0] is the password and [1] the
        /// confirmation. ConfirmPassModified becomes true once the confirmation box has any text.
        /// </summary>
        private void ExecuteEvaluatePasswords(object param)
        {
            var values = (object[])param;
            var passwordControl = (IHaveMaskedText)values[0];
            var confirmPasswordControl = (IHaveMaskedText)values[1];

            ConfirmPassModified = confirmPasswordControl.MaskedText.Length > 0;
            PasswordsMatch = passwordControl.MaskedText.Equals(confirmPasswordControl.MaskedText);
            // The Export button's state depends on both boxes being filled.
            StartExportCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Precedence runs as follows: a started export wins, then an empty playlist, then an
        /// export object with no clips, then any leftover message, and CONFIRMATION only when none
        /// of these apply. While SerNewExport is still null during loading, the clip check is
        /// skipped.
        /// </summary>
        private void SetViewMode()
        {
            // check if we're should be EXPORT_SUCCESS
            if (IsExportStarted)
            {
                ViewMode = StartExportDialogViewMode.EXPORT_SUCCESS;
                return;
            }

            // We can't set CONFIRMATION unless we absolutely have clips to export and a valid export.
            if (_exportViewModel.ExportPlaylist == null || _exportViewModel.ExportPlaylist.Clips == null || _exportViewModel.ExportPlaylist.Clips.Count == 0)
            {
                ExportResultMessage = PhoenixStrings.CannotStartExportNoClipsAvailable;
                ViewMode = StartExportDialogViewMode.EXPORT_FAILED;
                return;
            }

            if (SerNewExport != null)
            {
                if (SerNewExport.Export_Clips == null || SerNewExport.Export_Clips.Count == 0)
                {
                    ExportResultMessage = PhoenixStrings.CannotStartExportNoClipsSelected;
                    ViewMode = StartExportDialogViewMode.EXPORT_FAILED;
                    return;
                }
            }

            // if there's a message, let's show it
            if (!string.IsNullOrEmpty(ExportResultMessage))
            {
                ViewMode = StartExportDialogViewMode.EXPORT_FAILED;
                return;
            }

            ViewMode = StartExportDialogViewMode.CONFIRMATION;
        }

        private void ExecuteBrowseCommand()
        {
            // The dialog's return value is assigned directly, and the setter updates location
            // validity.
            AlternateFolderPath = _globalWindowManager.ShowSelectFolderDialog(AlternateFolderPath);
        }

        private async Task ExecuteCopyVxPlayerCommandAsync()
        {
            // Captured before ShowCopyProgress clears the icons. A previous result means this run
            // is a retry, which keeps the spinner visible for at least half a second.
            var wasShowingStatus = ShowCopyFailedIcon || ShowCopySucceededIcon;
            ShowCopyProgress();
            // The file copy runs off the UI thread. The task is stored first so
            // IsPlayerCopyInProgress can see it.
            _copyingPlayerTask = Task.Run(() => CopyVxPlayer(AlternateFolderPath, wasShowingStatus));
            await _copyingPlayerTask;
            if (_copyingPlayerTask.Result)
            {
                ShowCopySucceeded();
            }
            else
            {
                ShowCopyFailed();
            }
            // Re-enables the copy command now that the task has completed.
            CopyVxPlayerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copies every top-level self-extracting player executable from a folder beside the
        /// running assembly, overwriting existing files. Each destination is built by swapping the
        /// source folder prefix for the target one. The result is true only if at least one file
        /// was copied and none failed; the first failure stops the loop, and missing folders or no
        /// matching files give false.
        /// </summary>
        private bool CopyVxPlayer(string destinationFileDirectory, bool isRetry)
        {
            var success = false;
            var copyStartTime = DateTime.Now;

            var exportPlayerSourceDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "VideoXpert Player");
            if (Directory.Exists(exportPlayerSourceDir) && Directory.Exists(AlternateFolderPath))
            {
                var playerPaths = Directory.GetFiles(exportPlayerSourceDir, "VideoXpert VxPlayer SFX*.exe", SearchOption.TopDirectoryOnly);
                if (playerPaths.Any())
                {
                    foreach (var playerPath in playerPaths)
                    {
                        try
                        {
                            File.Copy(playerPath, playerPath.Replace(exportPlayerSourceDir, destinationFileDirectory), true);
                            success = true;
                        }
                        catch
                        {
                            success = false;
                            break;
                        }
                    }
                }
            }

            if (isRetry) //show copy progress for at least half a second
            {
                // For example, a retry that finished in 120 ms sleeps another 380 ms; this sleep
                // runs on the background task, not the UI thread.
                var elaspedTime = (int)(DateTime.Now.Subtract(copyStartTime).TotalMilliseconds);
                if (elaspedTime < 500)
                {
                    System.Threading.Thread.Sleep(500 - elaspedTime);
                }
            }
            return success;
        }

        /// <summary>
        /// These three helpers each leave exactly one of spinner, failure icon and success icon
        /// visible.
        /// </summary>
        private void ShowCopyProgress()
        {
            ShowCopyProgressSpinner = true;
            ShowCopyFailedIcon = false;
            ShowCopySucceededIcon = false;
        }

        private void ShowCopyFailed()
        {
            ShowCopyProgressSpinner = false;
            ShowCopyFailedIcon = true;
            ShowCopySucceededIcon = false;
        }

        private void ShowCopySucceeded()
        {
            ShowCopyProgressSpinner = false;
            ShowCopyFailedIcon = false;
            ShowCopySucceededIcon = true;
        }

        private void ExecuteExportStartedRetryCommand()
        {
            // Clears the message and the started flag so SetViewMode can return to CONFIRMATION.
            // The typed name, paths and passwords are kept for the next attempt.
            InitialViewMode();
        }

        private void InitialViewMode()
        {
            IsExportStarted = false;
            ShowRetryButton = false;
            ExportResultMessage = string.Empty;
            SetViewMode();
        }
        #endregion commands

        #region private methods

        /// <summary>
        /// The estimate uses the same clips and format as the pending export, and is marked
        /// protected when the system's protection is enabled.
        /// </summary>
        private ISerEstimateExportRequest CreateSerEstimateExportRequest()
        {
            return new SerEstimateExportRequest()
            {
                Export_Clips = SerNewExport.Export_Clips,
                Format = SerNewExport.Format,
                Protected = ProtectEnabled
            };
        }

        private TimeSpan GetExportLength()
        {
            // Sums End_Time minus Start_Time over all clips. For example, clips of 30 s and 90 s
            // give 2 minutes; the result is zero when there is no export object.
            TimeSpan result = new TimeSpan();
            if (SerNewExport != null)
            {
                foreach (var clip in SerNewExport.Export_Clips)
                {
                    result = result.Add(clip.End_Time.Subtract(clip.Start_Time));
                }
            }
            return result;
        }

        private async Task GetExportEstimate()
        {
            var exportLength = GetExportLength();
            var serEstimateExportRequest = CreateSerEstimateExportRequest();
            ISerExportEstimate serEstimate = await _exportViewModel.ExportSerenityManager.GetExportEstimateRequestAsync(serEstimateExportRequest, SerNewExport.SystemId);
            if (serEstimate == null)
            {
                // With no server answer, the model holds only the locally computed length, and its
                // other fields keep their defaults.
                ExportEstimate = new ExportEstimateModel();
                ExportEstimate.ClipLength = exportLength;
            }
            else
            {
                ExportEstimate = new ExportEstimateModel()
                {
                    Size = serEstimate.Size,
                    NewExportClips = serEstimateExportRequest.Export_Clips,
                    TooLarge = serEstimate.TooLarge,
                    ClipLength = exportLength
                };
            }

            // Size and length are added to the current totals, while TooLarge is overwritten. On
            // the first load from zero totals, the server size becomes EstimateSize.
            EstimateSize += ExportEstimate.Size;
            ExportClipLength = ExportClipLength.Add(ExportEstimate.ClipLength);
            HasTooLargeClip = ExportEstimate.TooLarge;
        }

        #endregion private methods
    }
}
