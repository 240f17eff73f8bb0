/*
 * Routes input from attached hardware devices and from mapped keyboard actions to the active
 * workspace tab, and keeps one input mode that decides which commands are honored. The mode is
 * worked out from the selected cell's capabilities in UpdateModeFromSelectedCell, replaced for a
 * while when the jump-to-time popup or a dialog opens, and pushed to every device through
 * SetModeOnInputDevices. Most public commands look up the active tab on every call and reach its
 * PTZ, playback, navigation, call-up or sequencing capability, while DoPtz, DoPlayback and
 * CallUpAction apply the mode and capability checks in one place. Messenger handlers feed cell
 * selection, popup, dialog, sync-playback and key-mapping events into this state, and Initialize
 * must run after construction to load the devices and register most of those handlers. A periodic
 * scheduler subscription stored in a field raises playback speed once per tick until another
 * playback command disposes it.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using GongSolutions.Wpf.DragDrop.Utilities;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Units;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Interfaces.Units;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.Services.Keyboard;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Playback;
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Serenity.Interfaces.Custom;
using WindowsInput;
using WindowsInput.Native;
using WpfUsbHidLibrary;
using WpfUsbHidLibrary.Devices;
using static WpfUsbHidLibrary.Devices.GSeriesKeyboard;

namespace Dranetia.Phoenix.UI.InputDevices
{
    /// <summary>
    /// Acts as the host the devices call back into and as the handler for each per-mode input
    /// interface, so a single instance holds the mode, the popup flag, the saved mode and the
    /// speed-tick subscription for all of them.
    /// </summary>
    public class InputDeviceManager : NotifyPropertyChangedBase, IInputDeviceManagerHost, IInputDeviceManager, IPlaybackModeInput, IPtzModeInput, 
        INavigationModeInput, IAssignDataSourceModeInput, IDatePickerModeInput, IDialogEnterModeInput
    {
        /// <summary>
        /// Bounds of the joystick axis range, published through LIMIT below; an axis centred at
        /// rest sits at zero, halfway between them.
        /// </summary>
        public const int MINIMUM_JOYSTICK_VALUE = -1000;
        public const int MAXIMUM_JOYSTICK_VALUE = 1000; 
        public static readonly ILimit LIMIT = new Limit(MINIMUM_JOYSTICK_VALUE, MAXIMUM_JOYSTICK_VALUE);
        /// <summary>
        /// Zoom gets a one-sided range from 0 to the joystick maximum rather than the signed
        /// -1000..1000 range of LIMIT.
        /// </summary>
        public static readonly ILimit ZOOM_LIMIT = new Limit(0, MAXIMUM_JOYSTICK_VALUE);
        /// <summary>
        /// Interval between automatic speed steps in ScheduleSpeedTick: holding fast-forward raises
        /// the speed one step per second.
        /// </summary>
        public static readonly TimeSpan UPDATE_SPEED_TICK = TimeSpan.FromMilliseconds(1000.0);

        private readonly IWorkspaceManager _workspaceManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IKeyboardShortcutManager _keyboardShortcutManager;
        private readonly IHelpHelper _helpFilesHelper;
        private readonly IScheduler _scheduler;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Resolved only in Initialize, so building the manager does not create the device objects.
        /// </summary>
        private readonly Lazy<IEnumerable<IInputDevice>> _inputDeviceProvider;
        private readonly INavigationManager _navigationManager;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Written only by ReceiveJumpToTimePopupChangeMessage; every date-picker movement command
        /// checks it, so they do nothing while the popup is closed even when the mode is
        /// DatePickerMode.
        /// </summary>
        private bool _jumpToTimePopupIsOpen;
        private IList<IInputDevice> _inputDevices;
        /// <summary>
        /// When set through SetTestLogger, the three LogMessage helpers at the end of the class
        /// write to this log instead of the application Log.
        /// </summary>
        private IInputDeviceTestLog _testLog;
        /// <summary>
        /// One save slot shared by the date-picker popup and dialog overrides: it holds the mode to
        /// restore, and storing DatePickerMode or DialogEnterMode in it marks that the matching
        /// override has already been undone.
        /// </summary>
        private InputDeviceMode _previousMode;

        /// <summary>
        /// Starting mode; Initialize pushes it to the devices once they are loaded.
        /// </summary>
        private InputDeviceMode _currentMode = InputDeviceMode.NavigationMode;

        /// <summary>
        /// Set from CellSelectedMessage and cleared on logoff; it is only read when asking whether
        /// the cell belongs to a sync playback group.
        /// </summary>
        private ITabCell _selectedCell;
        /// <summary>
        /// Starts as Disposable.Empty so StopSpeedAutoIncrement can call Dispose before any tick
        /// has ever been scheduled.
        /// </summary>
        private IDisposable _scheduledSpeedTickAction = Disposable.Empty;

        /// <summary>
        /// {0} takes one of the mode labels below and {1} the rejected method name, e.g. "Warning.
        /// The current mode is not set to PTZ Mode. Cannot process HandleData."
        /// </summary>
        private readonly String _wrongModeMessage = "Warning. The current mode is not set to {0}. Cannot process {1}.";
        private readonly String _wrongCapsMessage = "Warning. The current tab does not support {0} in its current state.";
        private readonly String _ptzMode = "PTZ Mode";
        private readonly String _navigationMode = "Navigation Mode";
        private readonly String _playbackMode = "Playback Mode";
        private readonly String _cellCallUpMode = "Cell Call Up Mode";
        private readonly String _datePickerMode = "Date Picker Mode";

        public InputDeviceManager(IWorkspaceManager workspaceManager,
                                  IGlobalWindowManager globalWindowManager,
                                  IKeyboardShortcutManager keyboardShortcutManager,
                                  IHelpHelper helpFilesHelper,
                                  ISchedulerFactory schedulerFactory,
                                  IMessenger messenger,
                                  Lazy<IEnumerable<IInputDevice>> inputDeviceProvider,
                                  INavigationManager navigationManager,
                                  IDispatcher dispatcher
                                 )
        {
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _keyboardShortcutManager = keyboardShortcutManager;
            _helpFilesHelper = helpFilesHelper;
            // Periodic speed ticks created in ScheduleSpeedTick run on the scheduler taken here.
            _scheduler = schedulerFactory.GetUIScheduler();
            _messenger = messenger;
            _inputDeviceProvider = inputDeviceProvider;
            _navigationManager = navigationManager;
            _dispatcher = dispatcher;
            // An empty list makes SetModeOnInputDevices and ShutdownAllInputDevices do nothing
            // until Initialize fills in the real devices.
            InputDevices = new List<IInputDevice>();
            // These two are registered on Messenger.Default at construction, unlike the ones in
            // Initialize that go through the injected messenger; UnloadAllDataSources sends its
            // DisconnectAllMessage on Messenger.Default so that ReceiveDisconnectAllMessage
            // receives it.
            Messenger.Default.Register<UserLogoffMessage>(this, OnUserLoggedOff);
            Messenger.Default.Register<DisconnectAllMessage>(this, ReceiveDisconnectAllMessage);
        }

        /// <summary>
        /// Call once after construction and before device input is expected;
        /// ShutdownAllInputDevices reverses the notifier start and the device setup.
        /// </summary>
        public void Initialize()
        {
            DeviceChangeNotifier.Start();
            // ToList materializes the lazy provider, so later loops iterate one fixed set of
            // device instances.
            InputDevices = _inputDeviceProvider.Value.ToList();
            _messenger.Register<JumpToTimePopupChangeMessage>(this, ReceiveJumpToTimePopupChangeMessage);
            _messenger.Register<DialogEnterMessage>(this, ReceiveDialogEnterMessage);
            _messenger.Register<CellSelectedMessage>(this, ReceiveCellSelectedMessage);
            _messenger.Register<SelectedCellInputModeChangedMessage>(this, ReceiveSelectedCellInputModeChangedMessage);
            _messenger.Register<SyncPlaybackChangeMessage>(this, HandleSyncPlaybackChangeMessage);
            _messenger.Register<KeyMappingTriggered>(this, HandleKeyMappingTriggered);

            // Pushes the starting mode to the newly loaded devices, which the constructor-time
            // empty list could not receive.
            NavigationMode();
        }

        /// <summary>
        /// Replaces the destination of all log output from this class; passing null sends it back
        /// to Log.
        /// </summary>
        public void SetTestLogger(IInputDeviceTestLog testLog)
        {
            _testLog = testLog;
        }

        public IList<IInputDevice> InputDevices
        {
            get { return _inputDevices; }
            set { Set(ref _inputDevices, value); }
        }

        public InputDeviceMode CurrentMode
        {
            get { return _currentMode; }
            private set { Set(ref _currentMode, value); }
        }

        public bool JumpToTimePopupIsOpen { get { return _jumpToTimePopupIsOpen; } }

        /// <summary>
        /// CurrentMode is updated before the devices are told, so anything reacting to the property
        /// change already sees the new mode even if a device call throws.
        /// </summary>
        private void SetModeOnInputDevices(InputDeviceMode mode)
        {
            CurrentMode = mode;
            foreach (var inputDevice in InputDevices)
            {
                inputDevice.Mode(mode);
            }
        }

        /// <summary>
        /// Mode info is an extra flag sent to every device without changing CurrentMode; here it
        /// only carries whether sync playback is active.
        /// </summary>
        private void SetModeInfoOnInputDevices(InputDeviceModeInfo modeInfo)
        {
            foreach (var inputDevice in InputDevices)
            {
                inputDevice.ModeInfo(modeInfo);
            }
        }

        /// <summary>
        /// Recomputes the device mode from the active tab: the selected cell's input mode picks
        /// navigation, playback or one of the two PTZ modes, and unless the result is a PTZ mode
        /// the devices are also told whether the selected cell is in a sync playback group.
        /// </summary>
        private void UpdateModeFromSelectedCell()
        {
            TabCapabilities tabCapabilities = _workspaceManager.GetActiveTabViewModel()?.Capabilities;

            if (tabCapabilities == null)
            {
                // With no active tab the current mode is kept unchanged.
                return;
            }

            // While the call-up dialog is open the call-up modes set by
            // ReceiveSelectedCellInputModeChangedMessage must stay in place, so the recomputation
            // is skipped.
            if (tabCapabilities.CallUp?.IsDialogShowing() ?? false)
            {
                return;
            }

            ITabCapabilityPtz capabilityPtz = tabCapabilities.Ptz;
            ITabCapabilityNavigation capabilityNavigation = tabCapabilities.Navigation;
            ITabCapabilitySyncPlayback capabilitySyncPlayback = tabCapabilities.SyncPlayback;

            switch (capabilityNavigation.GetCellInputMode())
            {
                case CellInputMode.NavigationInputMode:
                    NavigationMode();
                    break;
                case CellInputMode.PlaybackInputMode:
                    PlaybackMode();
                    break;
                case CellInputMode.PtzInputMode:
                    // Digital PTZ is tested first, so a cell reporting both states ends up in
                    // DigitalPtzMode; if neither holds the mode is left as it was and only a log
                    // line is written.
                    if (capabilityPtz.IsInDigitalPtzMode())
                        DigitalPtzMode();
                    else if (capabilityPtz.IsInPtzMode())
                        PtzMode();
                    else
                        LogMessage("CellInputMode does not match cell Status.");
                    break;
                default:
                    LogMessage("Invalid Mode.");
                    break;
            }

            // Sync-playback info is sent only for non-PTZ modes, so in PTZ mode the devices keep
            // whatever info they last received.
            if (!IsAPtzMode())
            {
                // _selectedCell may be null here, for example after a logoff, and is passed
                // through as it is.
                if (capabilitySyncPlayback.IsMemberOfSyncPlaybackGroup(_selectedCell))
                {
                    SetModeInfoOnInputDevices(InputDeviceModeInfo.SyncPlaybackActive);
                }
                else
                {
                    SetModeInfoOnInputDevices(InputDeviceModeInfo.SyncPlaybackNotActive);
                }
            }
        }

        private void PtzMode()
        {
            SetModeOnInputDevices(InputDeviceMode.PtzMode);
        }

        private void DigitalPtzMode()
        {
            SetModeOnInputDevices(InputDeviceMode.DigitalPtzMode);
        }

        private void NavigationMode()
        {
            SetModeOnInputDevices(InputDeviceMode.NavigationMode);
        }

        private void PlaybackMode()
        {
            SetModeOnInputDevices(InputDeviceMode.PlaybackMode);
        }

        private void CallUpMode()
        {
            SetModeOnInputDevices(InputDeviceMode.CellCallUpMode);
        }

        private void CallUpModePlusCell()
        {
            SetModeOnInputDevices(InputDeviceMode.CellCallUpPlusCell);
        }

        private void DatePickerMode()
        {
            SetModeOnInputDevices(InputDeviceMode.DatePickerMode);
        }

        private void DialogEnterMode()
        {
            SetModeOnInputDevices(InputDeviceMode.DialogEnterMode);
        }

        /// <summary>
        /// Stops each device first and then the device change notifier started in Initialize.
        /// </summary>
        public void ShutdownAllInputDevices()
        {
            foreach (var inputDevice in InputDevices)
            {
                inputDevice.Shutdown();
            }
            DeviceChangeNotifier.Stop();
        }

        /// <summary>
        /// A G-series keyboard allows G-keys up to G15 and the version with the navigation panel up
        /// to G28; other device types only produce the log line.
        /// </summary>
        public void Connected(DeviceTypeId deviceTypeId)
        {
            LogMessageFormat1("{0} connected", deviceTypeId);
            if (deviceTypeId == DeviceTypeId.GSeriesKeyboard)
            {
                _keyboardShortcutManager.MaxKeyboardGkeys = GKeys.G15;
            }
            else if (deviceTypeId == DeviceTypeId.GSeriesKeyboardNavigationPanel)
            {
                _keyboardShortcutManager.MaxKeyboardGkeys = GKeys.G28;
            }
        }

        public void Disconnected(DeviceTypeId deviceTypeId)
        {
            LogMessageFormat1("{0} disconnected", deviceTypeId);
            // Both G-series variants reset the shortcut manager's G-key ceiling to Zero, whichever
            // of them was connected last.
            if (deviceTypeId == DeviceTypeId.GSeriesKeyboard || deviceTypeId == DeviceTypeId.GSeriesKeyboardNavigationPanel)
            {
                _keyboardShortcutManager.MaxKeyboardGkeys = GKeys.Zero;
            }
        }

        public void LoadShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardBase)
        {
            LogMessageFormat1("Shortcut {0}", shortcutNumber);
            // Device callbacks may come from another thread, so loading the shortcut is moved to
            // the application's UI thread when needed.
            DispatchHelper.DispatchIfNeeded(Application.Current, () => _keyboardShortcutManager.LoadShortcut(shortcutNumber, keyboardBase));
        }

        public void ChangeLayout(LayoutType layoutType)
        {
            // Does nothing when there is no active tab.
            _workspaceManager.GetActiveTabViewModel()?.ChangeLayout(layoutType);
        }

        /// <summary>
        /// Like ChangeLayout, this and DecreaseLayout do nothing when there is no active tab.
        /// </summary>
        public void IncreaseLayout()
        {
            _workspaceManager.GetActiveTabViewModel()?.IncreaseLayout();
        }

        public void DecreaseLayout()
        {
            _workspaceManager.GetActiveTabViewModel()?.DecreaseLayout();
        }

        public void AddBookmark()
        {
            LogMessage("Add Bookmark");
            // Each bookmark, snapshot and unload command below logs first and then does nothing if
            // no tab is active.
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.AddBookmark();
        }

        public void JumpToNextBookmark()
        {
            LogMessage("Next Bookmark");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.JumpToNextBookmark();
        }

        public void JumpToPreviousBookmark()
        {
            LogMessage("Previous Bookmark");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.JumpToPreviousBookmark();
        }

        public void Snapshot()
        {
            LogMessage("Take Snapshot");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.Snapshot();
        }

        /// <summary>
        /// After toggling completes, the device mode is recomputed because entering or leaving
        /// playback changes the cell's input mode.
        /// </summary>
        public async Task TogglePlayback()
        {
            LogMessage("Toggle Playback");
            var capability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback;
            if (capability != null)
            {
                await capability.TogglePlaybackAsync();
                UpdateModeFromSelectedCell();
            }
        }

        /// <summary>
        /// True only when a playback manager reports a speed of exactly 0; a missing tab, manager
        /// or state gives a null speed, which compares unequal to 0 and returns false.
        /// </summary>
        public bool IsPausedInPlayback()
        {
            var playbackCapability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback;
            if (playbackCapability != null)
            {
                double? speed = playbackCapability.GetCurrentPlaybackManager()?.GetPlaybackState()?.Speed;
                
                return speed == 0;
            }

            return false;
        }

        /// <summary>
        /// - If not in playback, open playback.
        /// - If paused, reversing or stepping, play at the specified speed.
        /// - Otherwise, pause the playback.
        /// </summary>
        public async Task TogglePlayPause(double speed)
        {
            // Nothing happens when the active tab has no playback manager. Example: in
            // VcrModeReverse with speed 1.0 the cell plays forward at 1.0, and while already
            // playing it is paused.
            var playback = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback;
            var playbackManager = playback?.GetCurrentPlaybackManager();
            if (playbackManager != null)
            {
                if (playbackManager.CurrentVcrMode == VcrMode.VcrModeLive)
                {
                    // When NOT in playback, enter playback.
                    await EnterPlayback();
                }
                else if (playbackManager.CurrentVcrMode == VcrMode.VcrModePause || playbackManager.CurrentVcrMode == VcrMode.VcrModeReverse || playbackManager.CurrentVcrMode == VcrMode.VcrModeStep)
                {
                    // The speed is passed straight through, so ReversePlayOrPause calls
                    // Play(-1.0), which does not require playback to be active already.
                    await Play(speed);
                }
                else  // When in playback but is the playback NOT paused, pause it.
                {
                    await Pause();
                }
            }
        }

        public async Task EnterPlayback()
        {
            LogMessage("Enter Playback");
            var capability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback;
            if (capability != null)
            {
                // Mode is recomputed after entering playback, as in TogglePlayback.
                await capability.EnterPlaybackAsync();
                UpdateModeFromSelectedCell();
            }
        }

         public void ToggleSyncPlayback()
        {
            // Ignored in either PTZ mode so a sync toggle cannot change playback while the cell is
            // under PTZ control.
            if (CurrentMode == InputDeviceMode.PtzMode || CurrentMode == InputDeviceMode.DigitalPtzMode)
                return;

            LogMessage("Toggle Sync Playback");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.SyncPlayback.ExecuteToggleSyncAllPlaybackGroupCommand();
        }

        public void TogglePtzInputMode(bool forceDigital = false)
        {
            LogMessage("TogglePtzInputMode" + (forceDigital ? "(forceDigital)" : ""));
            // forceDigital selects digital PTZ; the resulting mode change reaches this class later
            // through a SelectedCellInputModeChangedMessage.
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Ptz.TogglePtzInputMode(forceDigital);
        }

        /// <summary>
        /// Returns true only when the tab was fullscreen and was toggled out; callers use the
        /// result to decide whether the key was consumed.
        /// </summary>
        private bool ExitFullscreenMode()
        {
            var navigation = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation;
            if (navigation != null && navigation.IsFullscreen())
            {
                navigation.ToggleFullscreen();
                return true;
            }

            return false;
        }

        private void ToggleNavigationInputMode()
        {
            var navigation = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation;
            if (navigation != null)
            {
                navigation.ToggleNavigationInputMode();
            }
        }

        public void ExitFullscreenOrToggleNavigationInputMode()
        {
            LogMessage("ToggleNavigationInputMode");

            // Leaving fullscreen takes priority, so one press either exits fullscreen or toggles
            // the input mode, never both.
            if (!ExitFullscreenMode())
            {
                ToggleNavigationInputMode();
            }
        }

        public void ShowHelp()
        {
            LogMessage("Show Help");
            // The help display is queued on the application dispatcher without waiting, so this
            // returns at once on device threads.
            DispatcherWrapper.InvokeAsync(() => _helpFilesHelper.ShowHelp(), Application.Current.Dispatcher);
        }

        public void ShowKeyboardShortcutHelp()
        {
            LogMessage("Show Keyboard Shortcut Doc");
            DispatcherWrapper.InvokeAsync(() => _helpFilesHelper.ShowDeviceShortcuts(), Application.Current.Dispatcher);
        }

        public void LoadLastViewedCamera()
        {
            LogMessage("Load Last Viewed Camera");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.LoadLastViewedCamera();
        }

        public void ShowCellCallUpDialog()
        {
            LogMessage("Show Cell Call Up Dialog");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.CallUp.ShowDialog();
        }

        public void Previous()
        {
            // With a live sequence on the active tab, Previous and Next step the sequence;
            // otherwise they move through the camera list.
            if (IsLiveSequence())
            {
                LiveSequencePrevious();
                return;
            }
            LoadPreviousCameraInList();
        }

        private void LoadPreviousCameraInList()
        {
            LogMessage("LoadPreviousCameraInList");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.LoadPreviousDataSource();
        }

        public void Next()
        {
            if (IsLiveSequence())
            {
                LiveSequenceNext();
                return;
            }
            LoadNextCameraInList();
        }
        private void LoadNextCameraInList()
        {
            LogMessage("Load Next Camera In List");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.LoadNextDataSource();
        }

        public void ToggleDatePicker()
        {
            LogMessage("Toggle Date Picker");
            var handler = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler();
            // The popup toggle is run through the injected dispatcher; the resulting open or close
            // comes back through JumpToTimePopupChangeMessage.
            if (handler != null)
                _dispatcher.Dispatch(() => handler.ToggleJumpToTimePopup());
        }

        public void UnloadDataSource()
        {
            LogMessage("UnloadDataSource");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.UnloadDataSource();
        }

        /// <summary>
        /// Reached after the confirmation in UnloadAllDataSources is accepted; it unloads from
        /// whichever tab is active when the message arrives.
        /// </summary>
        private void ReceiveDisconnectAllMessage(DisconnectAllMessage msg)
        {
            LogMessage("UnloadAllDataSources");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.UnloadAllDataSources();
        }
        /// <summary>
        /// Only asks for confirmation: the Close button sends DisconnectAllMessage, Cancel does
        /// nothing, and nothing is unloaded directly here.
        /// </summary>
        public void UnloadAllDataSources()
        {
            //Close confirmation
            var view = _workspaceManager.GetActiveTabViewModel();
            if (view != null)
            {
                // The dialog is shown over the window that holds the active tab.
                var window = _workspaceManager.GetWindow(view.TabDefinition.Tab);
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.CloseAllStreamsInSelectedTabWarningTitle,
                    PhoenixStrings.CloseAllStreamsInSelectedTabWarningText,
                    new DialogButtonCancel(PhoenixStrings.CancelButton, null),
                    new DialogButtonModel(PhoenixStrings.CloseButton, new RelayCommand(() => Messenger.Default.Send(new DisconnectAllMessage())))),
                    window);
            }
        }

        public void ToggleFullscreen()
        {
            LogMessage("Toggle Fullscreen");
            _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation.ToggleFullscreen();
        }

        /// <summary>
        /// Returns the devices to navigation mode on request, except in date-picker or PTZ modes,
        /// which keep their own input.
        /// </summary>
        public void WantNavigationMode()
        {
            if (CurrentMode == InputDeviceMode.DatePickerMode || CurrentMode == InputDeviceMode.PtzMode || CurrentMode == InputDeviceMode.DigitalPtzMode)
            {
                return;
            }

            // Read before switching: a cell in digital PTZ that also takes playback input is put
            // back into digital PTZ after the switch.
            var shouldSendShortcutToDigitalPtz = IsInDigitalPtzMode() && IsInPlaybackInputMode();

            var capabilityNavigation = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation;
            // Clearing this flag makes DoPlayback skip its action while the cell is in playback,
            // until CheckCellStateForPlayback sets it again.
            if (capabilityNavigation != null)
                capabilityNavigation.WantsJoystickOrKeyboardInput = false;

            NavigationMode();

            // Forcing digital PTZ on the tab and then setting DigitalPtzMode on the devices undoes
            // the NavigationMode just pushed for this case.
            if (shouldSendShortcutToDigitalPtz)
            {
                TogglePtzInputMode(forceDigital: true);
                DigitalPtzMode();
            }
        }

        #region PTZ

        private void LogNotInPtzMessage(String methodName)
        {
            LogMessageFormat2(_wrongModeMessage, _ptzMode, methodName);
        }

        /// <summary>
        /// Only the method name is formatted in; the message has a single placeholder.
        /// </summary>
        private void LogNotCapableMessage(String methodName)
        {
            LogMessageFormat1(_wrongCapsMessage, methodName);
        }

        private bool IsAPtzMode()
        {
            if (CurrentMode == InputDeviceMode.PtzMode || CurrentMode == InputDeviceMode.DigitalPtzMode)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Raw joystick axes are accepted only in a PTZ mode and go to the active tab's PTZ
        /// controller; with no controller the call completes without effect.
        /// </summary>
        public async void HandleData(int x, int y, int z, int u)
        {
            if (!IsAPtzMode())
            {
                LogNotInPtzMessage("HandleData");
                return;
            }
            IPtzControllerBase ptzController = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Ptz?.GetCurrentPtzController();
            await (ptzController?.HandleJoystickData(x, y, z, u) ?? Task.CompletedTask);
        }

        public void ZoomInContinuous()
        {
            // Pan, tilt, zoom and stop pass no capability check, so DoPtz runs them only in a PTZ
            // mode; the task is started and not awaited.
            DoPtz(null, p => p.Zoom.ZoomInContinuous()).RunAsync();
        }

        public void ZoomOutContinuous()
        {
            DoPtz(null, p => p.Zoom.ZoomOutContinuous()).RunAsync();
        }

        public void PanLeftContinuous()
        {
            DoPtz(null, p => p.PanTilt.PanLeft()).RunAsync();
        }

        public void PanRightContinuous()
        {
            DoPtz(null, p => p.PanTilt.PanRight()).RunAsync();
        }

        public void TiltUpContinuous()
        {
            DoPtz(null, p => p.PanTilt.TiltUp()).RunAsync();
        }

        public void TiltDownContinuous()
        {
            DoPtz(null, p => p.PanTilt.TiltDown()).RunAsync();
        }

        public void StopContinuousPtz()
        {
            DoPtz(null, p => p.Stop()).RunAsync();
        }

        public void DecreaseFocus()
        {
            // Focus and iris pass a capability check instead, so DoPtz lets them run in any mode
            // as long as the tab's PTZ capability allows the control.
            DoPtz(cap => cap.CanControlFocus(), p => p.Focus.FocusOut()).RunAsync();
        }

        public void IncreaseFocus()
        {
            DoPtz(cap => cap.CanControlFocus(), p => p.Focus.FocusIn()).RunAsync();
        }

        public void StopFocus()
        {
            DoPtz(cap => cap.CanControlFocus(), p => p.Focus.Stop()).RunAsync();
        }

        public void OpenIris()
        {
            DoPtz(cap => cap.CanControlIris(), p => p.Iris.Open()).RunAsync();
        }

        public void CloseIris()
        {
            DoPtz(cap => cap.CanControlIris(), p => p.Iris.Close()).RunAsync();
        }

        public void StopIris()
        {
            DoPtz(cap => cap.CanControlIris(), p => p.Iris.Stop()).RunAsync();
        }

        public void PtzHome()
        {
            // Goes straight to the capability with no mode or capability check, unlike the
            // DoPtz-based commands.
            var capability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Ptz;
            if (capability == null) {
                return;
            }
            capability.GoToHome();
        }

        /// <summary>
        /// The caller's member name is filled in by the compiler and used in every log line, e.g.
        /// "ZoomInContinuous".
        /// </summary>
        private async Task DoPtz(Func<ITabCapabilityPtz, bool> capCheck, Func<IPtzController, Task> ptzAction, [System.Runtime.CompilerServices.CallerMemberName] String name="UnknownPtzAction")
        {
            // A null check means the action is gated by mode; a non-null check replaces the mode
            // gate with a capability gate.
            if (capCheck == null && !IsAPtzMode())
            {
                LogNotInPtzMessage(name);
                return;
            }
            LogMessage(name);
            TabViewModelBase tab = _workspaceManager.GetActiveTabViewModel();
            ITabCapabilityPtz cap = tab?.Capabilities.Ptz;
            // Missing PTZ capability and a failed capability check both produce the same
            // not-capable log line.
            if (cap == null || capCheck != null && !capCheck(cap))
            {
                LogNotCapableMessage(name);
                return;
            }
            // A controller that does not implement IPtzController, or a missing one, is replaced
            // by NullPtzController.Instance so the action always has a target.
            IPtzController ptzController = cap.GetCurrentPtzController() as IPtzController;
            try
            {
                await ptzAction(ptzController ?? NullPtzController.Instance);
            }
            catch (Exception e)
            {
                // Failures from the controller are shown on the tab rather than rethrown to the
                // caller.
                tab?.DisplayCellOperationException(e);
            }
        }

        #endregion PTZ

        #region Playback

        void LogNotInPlaybackMessage(string methodName)
        {
            LogMessageFormat2(_wrongModeMessage, _playbackMode, methodName);
        }

        /// <summary>
        /// Shared path for the playback commands: the action runs only when playback exists, is not
        /// rejected by ignoreIfNotInPlayback, and either the cell is not in playback yet or the
        /// navigation capability has asked for joystick or keyboard input.
        /// </summary>
        async Task DoPlayback(bool ignoreIfNotInPlayback, Func<ITabCapabilityPlayback, Task> action, string logMessage = null, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "Unknown")
        {
            // logMessage, when given, replaces the member name in the first log line only; the
            // ignore message below still uses the member name.
            LogMessage(logMessage ?? memberName);
            ITabCapabilityPlayback playback = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback;
            if (playback != null)
            {
                // Commands that cannot start from live, such as forward stepping or positive
                // skips, pass true and are dropped here when the cell is not in playback.
                if (ignoreIfNotInPlayback && !playback.IsInPlaybackMode())
                {
                    LogMessage($"Ignoring {memberName} when not in playback mode");
                    return;
                }
                var navigationCapability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation;
                // Example: in playback with WantsJoystickOrKeyboardInput false, doAction is true
                // and the condition below skips the action; once CheckCellStateForPlayback sets
                // the flag, doAction is false and the action runs.
                bool doAction = navigationCapability == null || !navigationCapability.WantsJoystickOrKeyboardInput;
                if (!(playback.IsInPlaybackMode() && doAction))
                {
                    // Stopping any running ramp before the action matters for SpeedForward and
                    // SpeedReverse, whose actions schedule a new tick that this call would
                    // otherwise cancel.
                    StopSpeedAutoIncrement();
                    try
                    {
                        // A cancelled playback task is swallowed so the follow-up steps below
                        // still run.
                        await action(playback);
                    }
                    catch (TaskCanceledException) { }
                    // If the action left the cell in playback but its input mode is not yet
                    // PlaybackInputMode, the navigation input mode is toggled once.
                    if (playback.IsInPlaybackMode() && navigationCapability.GetCellInputMode() != CellInputMode.PlaybackInputMode)
                    {
                        navigationCapability.ToggleNavigationInputMode();
                    }
                    playback.OnCollaborationAction();
                }
            }
        }


        /// <summary>
        /// Stepping forward is ignored when not in playback, while StepBack below is allowed from
        /// live.
        /// </summary>
        public Task StepForward()
        {
            const bool ignoreIfNotInPlayback = true;

            return DoPlayback(ignoreIfNotInPlayback, playback =>
            {
                return playback.GetCurrentPlaybackManager()?.UICommands.StepForwardCommand.ExecuteAsync(true);
            });
        }

        public Task StepBack()
        {
            const bool ignoreIfNotInPlayback = false;
            return DoPlayback(ignoreIfNotInPlayback, playback => playback.GetCurrentPlaybackManager()?.UICommands.StepBackCommand.ExecuteAsync(true));
        }

        /// <summary>
        /// autoIncrement true starts a one-second ramp that keeps raising speed; the key handler
        /// passes false for a single step.
        /// </summary>
        public Task SpeedForward(bool allowFractionalSpeeds, bool autoIncrement = true)
        {
            const bool ignoreIfNotInPlayback = true;
            return DoPlayback(ignoreIfNotInPlayback, 
                async playback =>
            {
                if (autoIncrement)
                {
                    // The ramp is scheduled before the first increment is awaited.
                    ScheduleSpeedTick(playback, IncreaseFastForwardSpeed, allowFractionalSpeeds);
                }
                await playback.GetCurrentPlaybackManager()?.IncrementSpeed(allowFractionalSpeeds, true);
            });
        }

        public Task SpeedReverse(bool allowFractionalSpeeds, bool autoIncrement = true)
        {
            const bool ignoreIfNotInPlayback = false;
            return DoPlayback(ignoreIfNotInPlayback,
                async playback =>
                {
                    if (autoIncrement)
                    {
                        ScheduleSpeedTick(playback, IncreaseFastReverseSpeed, allowFractionalSpeeds);
                    }
                    await playback.GetCurrentPlaybackManager()?.DecrementSpeed(allowFractionalSpeeds, true);
                });
        }

        /// <summary>
        /// Cancels the pending speed ramp; after this the field holds a disposed subscription until
        /// the next ScheduleSpeedTick replaces it.
        /// </summary>
        public void StopSpeedAutoIncrement()
        {
            _scheduledSpeedTickAction.Dispose();
        }

        public Task SkipSeconds(int seconds)
        {
            // Example: SkipSeconds(30) is ignored when the cell is live, while SkipSeconds(-30)
            // reaches the playback manager.
            bool ignoreIfNotInPlayback = seconds > 0;
            return DoPlayback(ignoreIfNotInPlayback, playback => playback.GetCurrentPlaybackManager()?.SkipSeconds(seconds, false));
        }

        public Task Pause()
        {
            const bool ignoreIfNotInPlayback = false;
            return DoPlayback(ignoreIfNotInPlayback, playback => playback.GetCurrentPlaybackManager()?.Pause());
        }

        public Task Play()
        {
            return Play(1.0);
        }

        public Task Play(double speed)
        {
            // In PlaybackMode this sets WantsJoystickOrKeyboardInput so that DoPlayback does not
            // skip the play action.
            CheckCellStateForPlayback();
            StopSpeedAutoIncrement();

            // Positive speeds require playback to be active already; zero or negative speeds are
            // allowed from live.
            bool ignoreIfNotInPlayback = speed > 0;
            return DoPlayback(ignoreIfNotInPlayback,
                              async playback =>
                              {
                                  // Speeds rejected by PlaybackSpeeds.IsLegitimateNonPausedSpeed
                                  // are only logged, and the manager is not called.
                                  if (!PlaybackSpeeds.IsLegitimateNonPausedSpeed(speed))
                                  {
                                      Log.Debug($"Play called with non-supported speed : {speed}.");
                                      return;
                                  }

                                  await playback.GetCurrentPlaybackManager()?.Play(speed);
                              },
                              $"Play at speed {speed}.");
        }

        /// <summary>
        /// Press <c>Live</c> button.
        /// </summary>
        public async Task Live()
        {
            LogMessage("Live");
            // A running speed ramp is cancelled before going live so a later tick cannot change
            // speed again.
            StopSpeedAutoIncrement();
            var playback = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback;
            // With no playback manager a completed false task is awaited, so the collaboration
            // call and mode update below still run.
            await (playback?.GetCurrentPlaybackManager()?.GoLive() ?? Task.FromResult(false));
            playback?.OnCollaborationAction();
            UpdateModeFromSelectedCell();
        }

        /// <summary>
        /// Keeps at most one ramp: the previous subscription is disposed before the new one is
        /// stored.
        /// </summary>
        private void ScheduleSpeedTick(ITabCapabilityPlayback playback, Action<ITabCapabilityPlayback, bool> tickAction, bool allowFractionalSpeeds)
        {
            StopSpeedAutoIncrement();
            _scheduledSpeedTickAction = _scheduler.SchedulePeriodic(UPDATE_SPEED_TICK, () =>
            {
                // Each tick checks playback first and cancels the ramp once the cell has left
                // playback, so it never runs in live.
                if (playback.IsInPlaybackMode())
                {
                    tickAction(playback, allowFractionalSpeeds);
                }
                else
                {
                    StopSpeedAutoIncrement();
                }
            });
        }

        /// <summary>
        /// Runs as the periodic tick body; failures, including a missing playback manager, are only
        /// logged so one bad tick does not throw from the timer.
        /// </summary>
        private async void IncreaseFastForwardSpeed(ITabCapabilityPlayback playback, bool allowFractionalSpeeds)
        {
            try
            {
                await playback.GetCurrentPlaybackManager().IncrementSpeed(allowFractionalSpeeds, true);
                playback.OnCollaborationAction();
            }
            catch (Exception retvalException)
            {
                Log.DebugException(retvalException);
            }
        }

        private async void IncreaseFastReverseSpeed(ITabCapabilityPlayback playback, bool allowFractionalSpeeds)
        {
            try
            {
                await playback.GetCurrentPlaybackManager().DecrementSpeed(allowFractionalSpeeds, true);
                playback.OnCollaborationAction();
            }
            catch (Exception retvalException)
            {
                Log.DebugException(retvalException);
            }
        }

        /// <summary>
        /// Reads the tab's cell input mode, not CurrentMode, and is false when no tab or navigation
        /// capability exists.
        /// </summary>
        private bool IsInPlaybackInputMode()
        {
            var navigation = _workspaceManager.GetActiveTabViewModel()?.Capabilities?.Navigation;
            if (navigation == null)
            {
                return false;
            }
            return navigation.GetCellInputMode() == CellInputMode.PlaybackInputMode;
        }

        private bool IsInDigitalPtzMode()
        {
            return _workspaceManager.GetActiveTabViewModel()?.Capabilities?.Ptz?.IsInDigitalPtzMode() ?? false;
        }

        /// <summary>
        /// Only PlaybackMode sets the flag; in other modes it is left as it is.
        /// </summary>
        private void CheckCellStateForPlayback()
        {
            if (CurrentMode == InputDeviceMode.PlaybackMode)
            {
                Log.Info("Allow Joystick or Keyboard input to be sent to cell.");
                var capabilityNavigation = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation;
                if (capabilityNavigation != null)
                    capabilityNavigation.WantsJoystickOrKeyboardInput = true;
            }
        }
        #endregion Playback

        #region Navigation

        private void LogNotInNavigationMessage(String methodName)
        {
            LogMessageFormat2(_wrongModeMessage, _navigationMode, methodName);
        }

        /// <summary>
        /// Each direction is rejected outside NavigationMode and otherwise forwarded on the UI
        /// thread only when the tab supports navigation.
        /// </summary>
        public void NavigateLeft()
        {
            if (CurrentMode != InputDeviceMode.NavigationMode)
            {
                LogNotInNavigationMessage("NavigateLeft");
                return;
            }
            if (IsTabNavigationSupported)
            {
                LogMessage("Navigate Left");
                DispatchHelper.DispatchIfNeeded(Application.Current, () => TabCapabilityNavigation.NavigateLeft());
            }
        }

        public void NavigateRight()
        {
            if (CurrentMode != InputDeviceMode.NavigationMode)
            {
                LogNotInNavigationMessage("NavigateRight");
                return;
            }
            if (IsTabNavigationSupported)
            {
                LogMessage("Navigate Right");
                DispatchHelper.DispatchIfNeeded(Application.Current, () => TabCapabilityNavigation.NavigateRight());
            }
        }

        public void NavigateUp()
        {
            if (CurrentMode != InputDeviceMode.NavigationMode)
            {
                LogNotInNavigationMessage("NavigateUp");
                return;
            }
            if (IsTabNavigationSupported)
            {
                DispatchHelper.DispatchIfNeeded(Application.Current, () => TabCapabilityNavigation.NavigateUp());
            }
        }

        public void NavigateDown()
        {
            if (CurrentMode != InputDeviceMode.NavigationMode)
            {
                LogNotInNavigationMessage("NavigateDown");
                return;
            }
            if (IsTabNavigationSupported)
            {
                DispatchHelper.DispatchIfNeeded(Application.Current, () => TabCapabilityNavigation.NavigateDown());
            }
        }

        public void NavigateStop()
        {
            // Unlike the other directions, a mode mismatch is only logged, and the stop is still
            // forwarded when navigation is supported.
            if (CurrentMode != InputDeviceMode.NavigationMode)
            {
                LogNotInNavigationMessage("NavigateStop");
            }
            if (IsTabNavigationSupported)
            {
                DispatchHelper.DispatchIfNeeded(Application.Current, () => TabCapabilityNavigation.NavigateStop());
            }
        }

        /// <summary>
        /// These properties look up the active tab on every read, so they always reflect the tab
        /// active at call time.
        /// </summary>
        private bool IsTabNavigationSupported { get { return _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation.IsSupported ?? false; } }
        public ITabCapabilityNavigation TabCapabilityNavigation { get { return _workspaceManager.GetActiveTabViewModel()?.Capabilities.Navigation; } }

        public ITabCapabilitySequencing TabCapabilitySequencing { get { return _workspaceManager.GetActiveTabViewModel()?.Capabilities.Sequencing; } }

        #endregion Navigation

        #region Cell Call Up

        private void LogNotInCellCallUpMessage(String methodName)
        {
            LogMessageFormat2(_wrongModeMessage, _cellCallUpMode, methodName);
        }

        /// <summary>
        /// Accepts both call-up modes; the caller's member name is used for the mode-mismatch and
        /// success log lines.
        /// </summary>
        private void CallUpAction(Action<ITabCapabilityCallUpDialog> action, [System.Runtime.CompilerServices.CallerMemberName] String callerName = "")
        {
            if (CurrentMode != InputDeviceMode.CellCallUpMode && CurrentMode != InputDeviceMode.CellCallUpPlusCell)
            {
                LogNotInCellCallUpMessage(callerName);
                return;
            }
            var capability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.CallUp;
            if (capability != null && capability.IsSupported)
            {
                LogMessage(callerName);
                action(capability);
            }
            else
            {
                LogMessage("CallUp not supported by the currently selected tab");
            }
        }

        public void GoToPreset()
        {
            CallUpAction(callup => callup.GoToPreset());
        }

        public void CloseCellCallUpDialog()
        {
            CallUpAction(callup => callup.CloseDialog());
        }

        public void AssignDataSource()
        {
            CallUpAction(callup => callup.AssignCamera());
        }

        public void Backspace()
        {
            CallUpAction(callup => callup.Backspace());
        }

        public void MonitorSelect()
        {
            CallUpAction(callup => callup.MonitorSelect());
        }

        public void CellSelect()
        {
            CallUpAction(callup => callup.CellSelect());
        }

        public void JumpToTime()
        {
            CallUpAction(callup => callup.JumpToTime());
        }

        #endregion Cell Call Up

        #region Date Picker

        private void LogNotInDatePickerModeMessage(String methodName)
        {
            LogMessageFormat2(_wrongModeMessage, _datePickerMode, methodName);
        }

        public void DatePickerEnter()
        {
            // The popup flag is read before the mode check, and Enter is sent through the
            // dispatcher only when the popup was open.
            bool isPopupOpen = _jumpToTimePopupIsOpen;
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerEnter");
                return;
            }

            var handler = _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler();
            if (handler != null && isPopupOpen)
                _dispatcher.Dispatch(() => handler.Enter());
        }

        public void DatePickerLeft()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerLeft");
                return;
            }
            // Movements call the jump-to handler directly, without the dispatcher used by Enter
            // and the popup toggle.
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.MoveLeft();
            }
        }

        public void DatePickerRight()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerRight");
                return;
            }
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.MoveRight();
            }
        }

        public void DatePickerUp()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerUp");
                return;
            }
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.MoveUp();
            }
        }

        public void DatePickerDown()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerDown");
                return;
            }
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.MoveDown();
            }
        }

        public void DatePickerStop()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerStop");
                return;
            }
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.StopMovement();
            }
        }

        public void DatePickerJumpLeft()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerJumpLeft");
                return;
            }
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.PreviousField();
            }
            // The log line is written whenever the mode check passes, even if the popup is closed
            // and nothing moved.
            LogMessage("Jump Left");
        }

        public void DatePickerJumpRight()
        {
            if (CurrentMode != InputDeviceMode.DatePickerMode)
            {
                LogNotInDatePickerModeMessage("DatePickerJumpRight");
                return;
            }
            if (_jumpToTimePopupIsOpen)
            {
                _workspaceManager.GetActiveTabViewModel()?.Capabilities.Playback.GetCurrentJumpToJoystickHandler()?.NextField();
            }
            LogMessage("Jump Right");
        }

        #endregion Date Picker

        #region Dialog Enter

        public void DialogEnter()
        {
            // Simulates one Return key press at operating-system level, so it reaches whatever
            // window currently has keyboard focus.
            var simulator = new InputSimulator();
            simulator.Keyboard.KeyPress(VirtualKeyCode.RETURN);
        }

        #endregion

        private void ReceiveDialogEnterMessage(DialogEnterMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Opening saves the current mode once; a second open message while already in
            // DialogEnterMode does not overwrite the saved mode.
            if (message.IsOpen && CurrentMode != InputDeviceMode.DialogEnterMode)
            {
                _previousMode = CurrentMode;
                DialogEnterMode();
            }
            else if(!message.IsOpen && _previousMode != InputDeviceMode.DialogEnterMode)
            {
                // The saved mode is restored only if the dialog mode is still active, so a mode
                // set in the meantime by another handler is kept.
                if (CurrentMode == InputDeviceMode.DialogEnterMode)
                {
                    SetModeOnInputDevices(_previousMode);
                    // Marks the slot as used, so a repeated close message cannot restore the mode
                    // a second time.
                    _previousMode = InputDeviceMode.DialogEnterMode;
                }
            }
        }

        private void ReceiveJumpToTimePopupChangeMessage(JumpToTimePopupChangeMessage jumpToTimePopupChangeMessage)
        {
            if (jumpToTimePopupChangeMessage == null)
            {
                return;
            }

            // The flag is updated before the mode logic so date-picker commands see the popup
            // state at once.
            _jumpToTimePopupIsOpen = jumpToTimePopupChangeMessage.IsOpen;

            // Example: in PlaybackMode the popup opens, so Playback is saved and DatePickerMode is
            // set; on close Playback is restored and DatePickerMode is written to the slot.
            if (_jumpToTimePopupIsOpen && CurrentMode != InputDeviceMode.DatePickerMode)
            {
                _previousMode = CurrentMode;
                DatePickerMode();
            }
            else if (!_jumpToTimePopupIsOpen && _previousMode != InputDeviceMode.DatePickerMode)
            {
                if (CurrentMode == InputDeviceMode.DatePickerMode)
                {
                    SetModeOnInputDevices(_previousMode);
                    _previousMode = InputDeviceMode.DatePickerMode;
                }
            }
        }

        private void ReceiveCellSelectedMessage(CellSelectedMessage message)
        {
            _selectedCell = message.SelectedCell;

            // A null selection only clears the field, and the current mode stays as it was.
            if (_selectedCell != null)
            {
                UpdateModeFromSelectedCell();
            }
        }

        private void ReceiveSelectedCellInputModeChangedMessage(SelectedCellInputModeChangedMessage message)
        {
            var capability = _workspaceManager.GetActiveTabViewModel()?.Capabilities.CallUp;
            // While the call-up dialog is open the mode follows the dialog: a selected monitor
            // gives CellCallUpPlusCell, otherwise CellCallUpMode.
            if (capability != null && capability.IsDialogShowing())
            {
                if (capability.IsMonitorSelectedInDialog())
                {
                    CallUpModePlusCell();
                }
                else
                {
                    CallUpMode();
                }
            }
            else
            {
                UpdateModeFromSelectedCell();
            }
        }

        private void HandleSyncPlaybackChangeMessage(SyncPlaybackChangeMessage message)
        {
            // The info is sent to the devices in both cases, and starting sync playback also
            // forces NavigationMode.
            InputDeviceModeInfo modeInfo = message.IsSyncPlaybackActive ? InputDeviceModeInfo.SyncPlaybackActive : InputDeviceModeInfo.SyncPlaybackNotActive;

            SetModeInfoOnInputDevices(modeInfo);
            if (modeInfo == InputDeviceModeInfo.SyncPlaybackActive)
            {
                SetModeOnInputDevices(InputDeviceMode.NavigationMode);
            }
        }

        /// <summary>
        /// Key-down starts focus, iris and, in PTZ modes, continuous pan, tilt and zoom; every
        /// other press type stops those motions and runs the single-shot actions.
        /// </summary>
        private void HandleKeyMappingTriggered(KeyMappingTriggered message)
        {
            if (message.PressType == KeyMessageBase.KeyPressType.Down)
            {
                switch (message.Action)
                {
                    // Focus and iris are handled in any mode because DoPtz checks capability for
                    // them, not mode.
                    case PhoenixAction.IncreaseFocus:
                        IncreaseFocus();
                        break;
                    case PhoenixAction.DecreaseFocus:
                        DecreaseFocus();
                        break;
                    case PhoenixAction.OpenIris:
                        OpenIris();
                        break;
                    case PhoenixAction.CloseIris:
                        CloseIris();
                        break;
                    default:
                        // IsAPtzMode here is called on the mode value itself, not the private
                        // instance method above.
                        if (CurrentMode.IsAPtzMode())
                        {
                            switch (message.Action)   //Ptz
                            {
                                case PhoenixAction.ZoomIn:
                                    ZoomInContinuous();
                                    break;
                                case PhoenixAction.ZoomOut:
                                    ZoomOutContinuous();
                                    break;
                                case PhoenixAction.Left:
                                    PanLeftContinuous();
                                    break;
                                case PhoenixAction.Right:
                                    PanRightContinuous();
                                    break;
                                case PhoenixAction.Up:
                                    TiltUpContinuous();
                                    break;
                                case PhoenixAction.Down:
                                    TiltDownContinuous();
                                    break;
                            }
                        }
                        break;
                }
            }
            else
            {
                switch (message.Action)
                {
                    case PhoenixAction.CameraSearch:
                        ShowCellCallUpDialog();
                        break;
                    case PhoenixAction.Disconnect:
                        UnloadDataSource();
                        break;
                    case PhoenixAction.DisconnectAll:
                        UnloadAllDataSources();
                        break;
                    case PhoenixAction.EscapeKey:
                        // The key is marked handled only when it actually took the tab out of
                        // fullscreen, so Escape stays available to others otherwise.
                        if (ExitFullscreenMode())
                        {
                            message.Handled = true;
                        }
                        break;
                    case PhoenixAction.ToggleNavigation:
                        ToggleNavigationInputMode();
                        break;
                    case PhoenixAction.ToggleFullScreen:
                        ToggleFullscreen();
                        break;
                    case PhoenixAction.PtzMode:
                        TogglePtzInputMode();
                        break;
                    case PhoenixAction.DigitalPtzMode:
                        TogglePtzInputMode(forceDigital: true);
                        break;
                    case PhoenixAction.IncreaseLayout:
                        IncreaseLayout();
                        break;
                    case PhoenixAction.DecreaseLayout:
                        DecreaseLayout();
                        break;
                    // Releasing a focus or iris key stops that motion, pairing with the key-down
                    // starts above.
                    case PhoenixAction.IncreaseFocus:
                    case PhoenixAction.DecreaseFocus:
                        StopFocus();
                        break;
                    case PhoenixAction.OpenIris:
                    case PhoenixAction.CloseIris:
                        StopIris();
                        break;
                    case PhoenixAction.PtzHome:
                        PtzHome();
                        break;
                    case PhoenixAction.Layout1Plus12:
                        ChangeLayout(LayoutType.L1Plus12);
                        break;
                    case PhoenixAction.Layout1x1:
                        ChangeLayout(LayoutType.L1X1);
                        break;
                    case PhoenixAction.Layout2x2:
                        ChangeLayout(LayoutType.L2X2);
                        break;
                    case PhoenixAction.Layout3x3:
                        ChangeLayout(LayoutType.L3X3);
                        break;
                    case PhoenixAction.Layout4x4:
                        ChangeLayout(LayoutType.L4X4);
                        break;
                    case PhoenixAction.Layout5x5:
                        ChangeLayout(LayoutType.L5X5);
                        break;
                    case PhoenixAction.Layout6x6:
                        ChangeLayout(LayoutType.L6X6);
                        break;
                    case PhoenixAction.Layout7x7:
                        ChangeLayout(LayoutType.L7X7);
                        break;
                    case PhoenixAction.Layout8x8:
                        ChangeLayout(LayoutType.L8X8);
                        break;
                    case PhoenixAction.Layout9x9:
                        ChangeLayout(LayoutType.L9X9);
                        break;
                    case PhoenixAction.LiveSequenceNext:
                        LiveSequenceNext();
                        break;
                    case PhoenixAction.LiveSequencePrevious:
                        LiveSequencePrevious();
                        break;
                    default:
                        // Releasing a direction or zoom key in a PTZ mode stops all continuous PTZ
                        // motion; other actions fall through to the mode checks below.
                        if (CurrentMode.IsAPtzMode())
                        {
                            switch (message.Action)  //Ptz
                            {
                                case PhoenixAction.ZoomIn:
                                case PhoenixAction.ZoomOut:
                                case PhoenixAction.Left:
                                case PhoenixAction.Right:
                                case PhoenixAction.Up:
                                case PhoenixAction.Down:
                                    StopContinuousPtz();
                                    return;
                            }
                        }
                        else
                        {
                            // Play or pause and the skip actions are handled in every non-PTZ
                            // mode, including NavigationMode, and return at once.
                            switch (message.Action)  //Playback
                            {
                                case PhoenixAction.PlayOrPluse:
                                    TogglePlayPause(1.0).RunAsync();
                                    return;
                                case PhoenixAction.ReversePlayOrPause:
                                    TogglePlayPause(-1.0).RunAsync();
                                    return;
                                // Negative skips are allowed from live and positive skips only in
                                // playback, via the sign test in SkipSeconds.
                                case PhoenixAction.Skip1HourRewind:
                                    SkipSeconds(-3600);
                                    return;
                                case PhoenixAction.Skip1MinuteRewind:
                                    SkipSeconds(-60);
                                    return;
                                case PhoenixAction.Skip30MinutesRewind:
                                    SkipSeconds(-1800);
                                    return;
                                case PhoenixAction.Skip30SecondsRewind:
                                    SkipSeconds(-30);
                                    return;
                                case PhoenixAction.Skip1HourFastForward:
                                    SkipSeconds(3600);
                                    return;
                                case PhoenixAction.Skip1MinuteFastForward:
                                    SkipSeconds(60);
                                    return;
                                case PhoenixAction.Skip30MinutesFastForward:
                                    SkipSeconds(1800);
                                    return;
                                case PhoenixAction.Skip30SecondsFastForward:
                                    SkipSeconds(30);
                                    return;
                            }
                        }

                        // PlaybackMode actions return here whether or not one matched, so they
                        // never reach the navigation switch.
                        if (CurrentMode == InputDeviceMode.PlaybackMode)
                        {
                            switch (message.Action)
                            {
                                case PhoenixAction.Pause:
                                    Pause().RunAsync();
                                    break;
                                case PhoenixAction.Play:
                                    Play().RunAsync();
                                    break;
                                case PhoenixAction.LivePlayback:
                                    Live().RunAsync();
                                    break;
                                case PhoenixAction.QuarterSpeedRewind:
                                    SpeedReverse(true, false);
                                    break;
                                case PhoenixAction.HalfSpeedRewind:
                                    SpeedReverse(false, false);
                                    break;
                                case PhoenixAction.StepBackward:
                                    StepBack();
                                    break;
                                case PhoenixAction.StepForward:
                                    StepForward();
                                    break;
                                case PhoenixAction.QuarterFastFoward:
                                    SpeedForward(true, false);
                                    break;
                                case PhoenixAction.HalfSpeedFastFoward:
                                    SpeedForward(false, false);
                                    break;
                                case PhoenixAction.BookmarkNext:
                                    JumpToNextBookmark();
                                    break;
                                case PhoenixAction.BookmarkPrevious:
                                    JumpToPreviousBookmark();
                                    break;
                            }
                            return;
                        }

                        // Navigation actions are only dispatched in NavigationMode; in call-up or
                        // date-picker modes an unmatched action is dropped.
                        if (CurrentMode == InputDeviceMode.NavigationMode)
                        {
                            switch (message.Action) //Navigation
                            {
                                case PhoenixAction.NavigationRight:
                                    NavigateRight();
                                    break;
                                case PhoenixAction.NavigationUp:
                                    NavigateUp();
                                    break;
                                case PhoenixAction.NavigationDown:
                                    NavigateDown();
                                    break;
                                case PhoenixAction.NavigationLeft:
                                    NavigateLeft();
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        private void OnUserLoggedOff(UserLogoffMessage msg)
        {
            // Only the selected cell is cleared; mode and popup state stay until later messages
            // change them.
            _selectedCell = null;
        }

        #region Test Line Injection

        /// <summary>
        /// The format string and arguments are handed over unformatted, so the test log gets the
        /// same pieces as Log.
        /// </summary>
        private void LogMessageFormat2(string message, object arg0, object arg1)
        {
            if (_testLog != null)
            {
                _testLog.AddCallFormat2(message, arg0, arg1);
            }
            else
            {
                Log.DebugFormat2(message, arg0, arg1);
            }
        }

        private void LogMessageFormat1(string message, object arg1)
        {
            if (_testLog != null)
            {
                _testLog.AddCallFormat1(message, arg1);
            }
            else
            {
                Log.DebugFormat1(message, arg1);
            }
        }

        private void LogMessage(string message)
        {
            if (_testLog != null)
            {
                _testLog.AddCall(message);
            }
            else
            {
                Log.Debug(message);
            }
        }

        #endregion Test Line Injection

        #region Data Sequence

        void LiveSequencePrevious()
        {
            LogMessage("Step Sequence Back");
            // Both sequence steps do nothing when no tab is active.
            TabCapabilitySequencing?.Previous();
        }

        void LiveSequenceNext()
        {
            LogMessage("Step Sequence Forward");
            TabCapabilitySequencing?.Next();
        }

        /// <summary>
        /// False when there is no active tab or sequencing capability, which sends Previous and
        /// Next to the camera list.
        /// </summary>
        bool IsLiveSequence() => TabCapabilitySequencing?.IsLiveSequence() ?? false;
         
        #endregion Data Sequence
    }
}
