/*
 * Turns SpaceMouse Pro HID reports into application commands. Button reports become a bitmask that
 * HandleButtons matches through ButtonCommands to device-manager or mode-specific actions.
 * Rotation reports become joystick axes, merged with any pending straight report. In PTZ modes (as
 * IsCurrentModeAPtzMode decides), axis data is handed through a lock-guarded slot and an
 * AutoResetEvent to a background thread, which rate-limits it and scales it to the camera range.
 * Other modes react only when the axes switch between zero and non-zero. Mode swaps in the poll
 * rate and dead zone read from configuration.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util.Joystick;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
using Dranetia.Phoenix.UI.Util.Keyboard;
using WpfUsbHidLibrary.Devices;
using ReportType = WpfUsbHidLibrary.Devices.SpacemousePro.ReportType;
using InputDeviceMode = Dranetia.Phoenix.PhoenixInputDevices.Interfaces.InputDeviceMode;  // Name conflict with KBD5000Source

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    public class SpacemouseInputDevice : JoystickInputDevice, IDisposable
    {
        /// <summary>
        /// Bounds of the camera value range every axis is scaled into before
        /// IPtzModeInput.HandleData.
        /// </summary>
        public const int MINIMUM_PTZ_VALUE = -1000;
        public const int MAXIMUM_PTZ_VALUE = 1000;
        private Thread _processingThread;
        /// <summary>
        /// Cleared by Shutdown; the processing loop checks it once per pass, so it stops within
        /// about one 250 ms wait or one 1000 ms disconnected sleep.
        /// </summary>
        private bool _running = true;
        /// <summary>
        /// Signalled by StoreJoystickData when a new sample is in the slot; being auto-reset,
        /// several stores before one wait wake the loop only once, and only the last stored sample
        /// is seen.
        /// </summary>
        private AutoResetEvent _dataWaiter = new AutoResetEvent(false);
        /// <summary>
        /// Guards _currentJoystickData and _lastStoredJoystickDataWasZero, which are shared between
        /// the HID event thread and the processing thread.
        /// </summary>
        private readonly object _joystickStoreSynchronizer = new object();

        private readonly int _navigationModePollRate;
        private readonly int _ptzModePollRate;
        private readonly double _ptzModeDeadZonePercentage;
        private readonly double _navigationModeDeadZonePercentage;

        private ISpacemousePro _spacemouse;
        /// <summary>
        /// These four flags record that a key was seen pressed, so that its release can add a
        /// one-shot bit in CheckForSpecificKeyDownOrUps.
        /// </summary>
        private bool _escapeKeyDown;
        private bool _ctrlKeyDown;
        private bool _shiftKeyDown;
        private bool _altKeyDown;

        /// <summary>
        /// Latch for the knob-push toggle: set when U crosses the 95% threshold and cleared only
        /// below the 10% threshold, so one long push fires once.
        /// </summary>
        private bool _toggleNavModeSent;

        private readonly double _spaceMouseUDownPercentForEscapeKey = 0.95;
        private readonly double _spaceMouseUDownPercentForResetEscapeSent = 0.1;
        private readonly double _spacemouseUDownSetEscapeSentThreshold;
        private readonly double _spacemouseUDownResetEscapeSentThreshold;

        private IJoystickData _currentJoystickData;
        private bool _lastJoystickDataWasZero = true;
        private bool _lastStoredJoystickDataWasZero = true;
        /// <summary>
        /// Pending straight report, merged into the next rotation report and then cleared so it is
        /// used at most once.
        /// </summary>
        private SpacemousePro.SpacemouseData _previousStraightSpacemouseData;
        /// <summary>
        /// Zero until Mode first enters a PTZ mode; the processing loop compares elapsed
        /// milliseconds against it.
        /// </summary>
        private int _currentPollRate;

        public SpacemouseInputDevice(IInputDeviceManager deviceManager, ISpacemousePro spacemousePro)
            : base(deviceManager)
        {
            _spacemouse = spacemousePro;

            NameValueCollection appSettings = ConfigurationManager.AppSettings;

            // A missing key gives null, which TryParse rejects, so absent or malformed settings
            // fall back to 100 ms.
            if (!int.TryParse(appSettings["PhoenixInputDevice.PtzModeRateInMilliseconds"], out _ptzModePollRate))
            {
                _ptzModePollRate = 100;
            }

            if (!int.TryParse(appSettings["PhoenixInputDevice.NavigationModeRateInMilliseconds"], out _navigationModePollRate))
            {
                _navigationModePollRate = 100;
            }

            // The en-US culture with AllowDecimalPoint only means "0.25" parses, while a sign,
            // exponent or comma fails and takes the default.
            CultureInfo invariantCulture = new CultureInfo("en-US");
            if (!double.TryParse(appSettings["PhoenixInputDevice.NavigationModeDeadZonePercentage"], NumberStyles.AllowDecimalPoint, invariantCulture, out _navigationModeDeadZonePercentage))
            {
                _navigationModeDeadZonePercentage = 0.5;
            }

            if (!double.TryParse(appSettings["PhoenixInputDevice.PtzModeDeadZonePercentage"], NumberStyles.AllowDecimalPoint, invariantCulture, out _ptzModeDeadZonePercentage))
            {
                _ptzModeDeadZonePercentage = 0.10;
            }

            // DefaultSlice is set through the type, so it is shared by all SpacemouseProData
            // samples; navigation's dead zone applies until Mode picks another.
            SpacemouseProData.DefaultSlice = _navigationModeDeadZonePercentage;

            IJoystickData joystickData = new SpacemouseProData();
            // The thresholds scale with the axis maximum: a MaximumU of 1000 would give 950 to
            // fire the knob push and 100 to rearm it.
            _spacemouseUDownSetEscapeSentThreshold = _spaceMouseUDownPercentForEscapeKey * joystickData.MaximumU;
            _spacemouseUDownResetEscapeSentThreshold = _spaceMouseUDownPercentForResetEscapeSent * joystickData.MaximumU;

            // Handlers are attached before Connect so that connection and data events raised once
            // connecting starts are not missed.
            _spacemouse.OnConnected += SpacemouseProOnConnected;
            _spacemouse.OnDisconnected += SpacemouseProOnDisconnected;
            _spacemouse.DataReceived += SpacemouseProDataReceived;
            _spacemouse.Connect();
        }

        public override void Shutdown()
        {
            // The device is disposed and nulled before Dispose aborts the processing thread.
            _running = false;
            if (_spacemouse is IDisposable disposeSpacemouse)
            {
                disposeSpacemouse.Dispose();
                _spacemouse = null;
            }
            Dispose();
        }

        public override void Mode(InputDeviceMode inputDeviceMode)
        {
            // Setting the current mode again or changing it while the device is absent or
            // disconnected is ignored, leaving CurrentMode, LED, dead zone and poll rate
            // unchanged.
            if (CurrentMode == inputDeviceMode || !(_spacemouse?.IsDeviceConnected ?? false))
            {
                return;
            }

            CurrentMode = inputDeviceMode;
            if (IsCurrentModeAPtzMode())
            {
                _spacemouse?.LedOn();
                SpacemouseProData.DefaultSlice = _ptzModeDeadZonePercentage;
                _currentPollRate = _ptzModePollRate;
            }
            else if (CurrentMode == InputDeviceMode.NAVIGATION)
            {
                _spacemouse?.LedOff();
                SpacemouseProData.DefaultSlice = _navigationModeDeadZonePercentage;
                _currentPollRate = _navigationModePollRate;
                // Resetting the flag makes the first non-zero report in navigation count as a
                // change and be acted on.
                _lastJoystickDataWasZero = true;
            }
            else if (CurrentMode == InputDeviceMode.PLAYBACK)
            {
                // Playback only turns the LED off; dead zone and poll rate keep whatever the
                // previous mode set. Any other mode changes only CurrentMode.
                _spacemouse?.LedOff();
            }
        }

        private void SpacemouseProDataReceived(object sender, DeviceDataEventArgs args)
        {
            byte[] rawData = args.Data;

            SpacemousePro.SpacemouseData spacemouseData = _spacemouse.ProcessData(rawData);

            // A straight report produces no action alone; it waits to be merged into the next
            // rotation report.
            if (spacemouseData.ReportType == ReportType.STRAIGHT)
            {
                _previousStraightSpacemouseData = spacemouseData;
                return;
            }

            IJoystickData joystickData = new SpacemouseProData();
            // Note that button processing is checked before the other axis types
            if (spacemouseData.ReportType == ReportType.BUTTON)
            {
                // Explicit cast to uint needed due to underlying value being of type uint, and BinaryOrAssignment
                //  causes implicit cast from uint to int, which is not what we want
                foreach (SpacemousePro.Keys pressedKey in spacemouseData.PressedKeys)
                {
                    joystickData.Buttons |= (uint)pressedKey;
                }

                // Adds release bits for Escape, Ctrl, Shift and Alt, so a report with no key down
                // can still carry a command; a mask that stays zero is dropped.
                CheckForSpecificKeyDownOrUps(spacemouseData, joystickData);
                if (joystickData.Buttons == 0)
                {
                    return;
                }

                HandleButtons(joystickData);
                return;
            }

            if (spacemouseData.ReportType == ReportType.ANGLE_ROTATION)
            {
                // Merging rule for each of X and Y: with the same sign, half the straight value is
                // added (straight 100 and rotation 40 give 90); with different signs the larger
                // magnitude wins (straight -200 and rotation 50 give -100). Math.Sign(0) is 0, so
                // a zero paired with a non-zero takes the different-sign branch.
                if (_previousStraightSpacemouseData != null)      // straight report is coming in, likely from quick velocity pan
                {
                    if (Math.Sign(_previousStraightSpacemouseData.X) != Math.Sign(spacemouseData.RotationX))       // two separate sign data, biased to the report with the greater absolute value
                    {
                        joystickData.X = Math.Abs(_previousStraightSpacemouseData.X) > Math.Abs(spacemouseData.RotationX) ?                     // which report has the greater absolute value?
                            _previousStraightSpacemouseData.X / 2 :         // previous report bigger, take in half of the previous report
                            spacemouseData.RotationX;                       // this report bigger, take in this report's full value, previous report no value in the averaging
                    }
                    else                                                                                                    // same sign, no issue
                    {
                        joystickData.X = (_previousStraightSpacemouseData.X / 2) + spacemouseData.RotationX;                // combine the two values
                    }

                    if (Math.Sign(_previousStraightSpacemouseData.Y) != Math.Sign(spacemouseData.RotationY))       // two separate sign data, biased to the report with the greater absolute value
                    {
                        joystickData.Y = Math.Abs(_previousStraightSpacemouseData.Y) > Math.Abs(spacemouseData.RotationY) ?                     // which report has the greater absolute value?
                            _previousStraightSpacemouseData.Y / 2 :         // previous report bigger, take in half of the previous report
                            spacemouseData.RotationY;                       // this report bigger, take in this report's full value, previous report no value in the averaging
                    }
                    else                                                                                                    // same sign, no issue
                    {
                        joystickData.Y = (_previousStraightSpacemouseData.Y / 2) + spacemouseData.RotationY;                // combine the two values
                    }

                    joystickData.Z = spacemouseData.Z;
                    // U comes only from the straight report's UpDown, so a knob push can register
                    // only when a straight report precedes the rotation report.
                    joystickData.U = _previousStraightSpacemouseData.UpDown;

                    _previousStraightSpacemouseData = null;
                }
                else                                                // just grab the latest full report
                {
                    joystickData.X = spacemouseData.RotationX;
                    joystickData.Y = spacemouseData.RotationY;
                    joystickData.Z = spacemouseData.Z;
                    // Without a pending straight report U is 0, so this sample can never trigger
                    // the knob push. Report types other than straight, button and rotation are
                    // ignored.
                    joystickData.U = 0;
                }

                HandleKnobMovement(joystickData);
            }
        }

        private void HandleKnobMovement(IJoystickData joystickData)
        {
            // Dialog mode ignores all axis input; only buttons reach it.
            if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
            {
                return;
            }

            // When the knob push fires its toggle, this report is not used for movement and
            // _lastJoystickDataWasZero keeps its old value.
            if (HandleKnobPushedDown(joystickData))
            {
                if (IsCurrentModeAPtzMode())
                {
                    // PTZ modes forward every sample; StoreJoystickData drops repeated zeros and
                    // the processing thread rate-limits the rest.
                    StoreJoystickData(joystickData);
                }
                else if (DirectionHasChanged(joystickData))
                {
                    if (CurrentMode == InputDeviceMode.PLAYBACK)
                    {
                        // Shift counts as held if either the keyboard Shift or the SpaceMouse
                        // Shift key is down.
                        HandlePlaybackControl(joystickData, KeysDown.IsShiftKeyHeldDown() || _shiftKeyDown, true);
                    }
                    else if (CurrentMode == InputDeviceMode.NAVIGATION)
                    {
                        HandleNavigationControl(joystickData);
                    }
                    else if (CurrentMode == InputDeviceMode.DATE_PICKER)
                    {
                        HandleDatePickerControl(joystickData);
                    }
                }

                _lastJoystickDataWasZero = joystickData.IsZero;
            }
        }

        /// <summary>
        /// Returns false when this report should not be used as movement. With a MaximumU of 1000,
        /// U 960 fires the toggle once; later reports at 500 neither fire nor rearm; U 50 rearms
        /// it.
        /// </summary>
        private bool HandleKnobPushedDown(IJoystickData joystickData)
        {
            bool handledButtons = true;

            if (joystickData.HasU && joystickData.U > _spacemouseUDownSetEscapeSentThreshold && !_toggleNavModeSent)
            {
                if(CurrentMode == InputDeviceMode.DATE_PICKER)
                {
                    // In the date picker the latch is not set, so every report above the threshold
                    // is dropped rather than toggling.
                    return false;// lets cancel out of the date picker to avoid weirdness, down push an a half is PTZ mode to navigation, so ignore this too.
                }
                DeviceManager.ExitFullscreenOrToggleNavigationInputMode();
                _toggleNavModeSent = true;
                handledButtons = false;
            }
            else if (joystickData.HasU && joystickData.U < _spacemouseUDownResetEscapeSentThreshold && _toggleNavModeSent)
            {
                _toggleNavModeSent = false;
            }

            return handledButtons;
        }

        private void HandleButtons(IJoystickData joystickData)
        {
            // Date picker and dialog modes respond only to the ActivatePtz bits. Elsewhere each
            // command is checked on its own, so one mask can trigger several actions.
            if (ButtonCommands.AnyButtonsSet(joystickData.Buttons))
            {
                if (CurrentMode== InputDeviceMode.DATE_PICKER)
                {   //minimal controls in date picker for now
                    if(ButtonCommands.ActivatePtzSet(joystickData.Buttons))
                    {
                        GetDatePickerModeInput().DatePickerEnter();
                    }
                    return;
                }

                if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
                {   //minimal controls in dialog enter for now
                    if(ButtonCommands.ActivatePtzSet(joystickData.Buttons))
                    {
                        GetDialogEnterModeInput().DialogEnter();
                    }

                    return;
                }

                if (ButtonCommands.ActivatePtzSet(joystickData.Buttons))
                {
                    // Holding the keyboard Alt key is passed as forceDigital.
                    DeviceManager.TogglePtzInputMode(KeysDown.IsAltKeyHeldDown());
                }

                if (ButtonCommands.SnapshotSet(joystickData.Buttons))
                {
                    DeviceManager.Snapshot();
                }

                if (ButtonCommands.LastCameraSet(joystickData.Buttons))
                {
                    DeviceManager.LoadLastViewedCamera();
                }

                if (ButtonCommands.ShowHelpSet(joystickData.Buttons))
                {
                    DeviceManager.ShowHelp();
                }

                if (ButtonCommands.ActivateFullScreenSet(joystickData.Buttons))
                {
                    DeviceManager.ToggleFullscreen();
                }

                // If both camera-step bits are set, Next takes precedence and Previous is skipped.
                if (ButtonCommands.NextCameraSet(joystickData.Buttons))
                {
                    DeviceManager.Next();
                }
                else if (ButtonCommands.PrevCameraSet(joystickData.Buttons))
                {
                    DeviceManager.Previous();
                }

                if (ButtonCommands.ActivatePlaybackSet(joystickData.Buttons))
                {
                    DeviceManager.TogglePlayback();
                }

                if (ButtonCommands.AddBookmarkSet(joystickData.Buttons))
                {
                    DeviceManager.AddBookmark();
                }

                if (ButtonCommands.ShowJumpToPopupSet(joystickData.Buttons))
                {
                    DeviceManager.ToggleDatePicker();
                }

                if (IsCurrentModeAPtzMode())
                {
                    if (ButtonCommands.GoHomeSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().PtzHome();
                    }

                    // Iris and focus each act on one command per mask, checked in the order close,
                    // open, stop and increase, decrease, stop.
                    if (ButtonCommands.CloseIrisSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().CloseIris();
                    }
                    else if (ButtonCommands.OpenIrisSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().OpenIris();
                    }
                    else if (ButtonCommands.StopIrisSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().StopIris();
                    }

                    if (ButtonCommands.IncreaseFocusSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().IncreaseFocus();
                    }
                    else if (ButtonCommands.DecreaseFocusSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().DecreaseFocus();
                    }
                    else if (ButtonCommands.StopFocusSet(joystickData.Buttons))
                    {
                        GetPtzModeInput().StopFocus();
                    }
                }
            }
        }

        private bool DirectionHasChanged(IJoystickData joystickData)
        {
            // Compares only zero versus non-zero, so a change of sign while moving is not reported
            // as a change.
            return joystickData.IsZero != _lastJoystickDataWasZero;
        }

        /// <summary>
        /// Single-slot, latest-wins handoff: a newer sample overwrites one the processing thread
        /// has not yet taken.
        /// </summary>
        private void StoreJoystickData(IJoystickData newJoystickData)
        {
            lock (_joystickStoreSynchronizer)
            {
                // A zero after a stored zero is dropped so an idle knob does not keep waking the
                // processing thread, while the first zero after movement always gets through.
                if (_lastStoredJoystickDataWasZero && newJoystickData.IsZero)
                {
                    return;
                }

                _currentJoystickData = newJoystickData;
                _lastStoredJoystickDataWasZero = newJoystickData.IsZero;
                _dataWaiter.Set();
            }
        }

        private void CheckForSpecificKeyDownOrUps(SpacemousePro.SpacemouseData spacemouseData, IJoystickData joystickData)
        {
            // Remember to be sure you set the bits in the correct places according to what is in the ButtonCommands class
            if (spacemouseData.PressedKeys.Contains(SpacemousePro.Keys.ESCAPE))
            {
                _escapeKeyDown = true;
            }
            else if (_escapeKeyDown)
            {
                _escapeKeyDown = false;
                joystickData.Buttons |= 0x10000000;             // single press
            }

            if (spacemouseData.PressedKeys.Contains(SpacemousePro.Keys.CTRL))
            {
                _ctrlKeyDown = true;
            }
            else if (_ctrlKeyDown)
            {
                _ctrlKeyDown = false;
                joystickData.Buttons |= 0x20000000;             // single press
            }

            if (spacemouseData.PressedKeys.Contains(SpacemousePro.Keys.SHIFT))
            {
                _shiftKeyDown = true;
            }
            else if (_shiftKeyDown)
            {
                _shiftKeyDown = false;
                joystickData.Buttons |= 0x40000000;             // single press
            }

            if (spacemouseData.PressedKeys.Contains(SpacemousePro.Keys.ALT))
            {
                _altKeyDown = true;
            }
            else if (_altKeyDown)
            {
                _altKeyDown = false;
                joystickData.Buttons |= 0x80000000;             // single press
            }
        }

        private void SpacemouseProOnDisconnected()
        {
            // Marking the axes as zero makes the first movement after reconnecting count as a
            // change.
            _lastJoystickDataWasZero = true;
            DeviceManager.Disconnected(DeviceTypeId.SPACEMOUSE);
        }

        private void SpacemouseProOnConnected()
        {
            // The thread is created on the first connection only and keeps running across
            // disconnects and reconnects.
            if (_processingThread == null)
            {
                _processingThread = new Thread(SpacemouseProcessingLoop)
                {
                    Name = "SpacemouseInputDevice",
                    IsBackground = true,
                    Priority = ThreadPriority.Normal
                };
                _processingThread.Start();
            }
            _lastJoystickDataWasZero = true;
            // LED off and Rezero run on every connection, regardless of CurrentMode.
            _spacemouse.LedOff();
            _spacemouse.Rezero();
            DeviceManager.Connected(DeviceTypeId.SPACEMOUSE);
        }

        private void SpacemouseProcessingLoop()
        {
            IJoystickData processingJoystickData = null;
            Stopwatch processLimitStopwatch = new Stopwatch();
            IJoystickData lastProcessedJoystickData = null;

            while (_running)
            {
                if (!_spacemouse.IsDeviceConnected)
                {
                    // While disconnected the loop sleeps 1000 ms, the value of MAXIMUM_PTZ_VALUE,
                    // between checks.
                    Thread.Sleep(SpacemouseInputDevice.MAXIMUM_PTZ_VALUE);
                    continue;
                }

                // The timeout keeps the loop checking _running every 250 ms even when no data
                // arrives.
                bool wasSet = _dataWaiter.WaitOne(250);
                if (!wasSet)
                {
                    continue;
                }

                lock (_joystickStoreSynchronizer)
                {
                    // Taking the sample and clearing the slot under the lock ensures each stored
                    // sample is processed at most once.
                    processingJoystickData = _currentJoystickData;
                    _currentJoystickData = null;
                }

                if (processingJoystickData == null)
                {
                    continue;
                }

                // Outside PTZ modes the taken sample is simply dropped.
                if (IsCurrentModeAPtzMode())
                {
                    // The first sample is always sent. After that a sample is sent only when its
                    // zero state differs from the last sent one, or when more than
                    // _currentPollRate ms have passed; with 100 ms and samples every 30 ms, those
                    // arriving within 100 ms of a send are discarded. A stop (zero after movement)
                    // is never held back.
                    bool processData = lastProcessedJoystickData == null;
                    if (!processData && lastProcessedJoystickData != null
                        && (lastProcessedJoystickData.IsZero != processingJoystickData.IsZero ||
                        processLimitStopwatch.ElapsedMilliseconds > _currentPollRate))
                    {
                        processData = true;
                    }

                    if (processData)
                    {
                        processLimitStopwatch.Stop();
                        int z = processingJoystickData.ConvertJoystickZValueToCameraValue(SpacemouseInputDevice.MINIMUM_PTZ_VALUE, SpacemouseInputDevice.MAXIMUM_PTZ_VALUE);
                        int x = processingJoystickData.ConvertJoystickXValueToCameraValue(SpacemouseInputDevice.MINIMUM_PTZ_VALUE, SpacemouseInputDevice.MAXIMUM_PTZ_VALUE);
                        int y = processingJoystickData.ConvertJoystickYValueToCameraValue(SpacemouseInputDevice.MINIMUM_PTZ_VALUE, SpacemouseInputDevice.MAXIMUM_PTZ_VALUE);
                        int u = processingJoystickData.ConvertJoystickUValueToCameraValue(SpacemouseInputDevice.MINIMUM_PTZ_VALUE, SpacemouseInputDevice.MAXIMUM_PTZ_VALUE);
                        GetPtzModeInput().HandleData(x, y, z, u);
                        lastProcessedJoystickData = processingJoystickData;
                        // Reset followed by Start measures time from this send to the next sample.
                        processLimitStopwatch.Reset();
                        processLimitStopwatch.Start();
                    }
                }
            }   // while (this.running)
        }

        /// <summary>
        /// Cleanup any active resources.
        /// </summary>
        public void Dispose()
        {
            // Only the processing thread is stopped here; the device itself is released by
            // Shutdown. A failure to abort is logged and not rethrown.
            try
            {
                _processingThread?.Abort();
            }
            catch (Exception ex)
            {
                Log.InfoException("Problem aborting processing thread.", ex);
            }
        }
    }
}
