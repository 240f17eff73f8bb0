/*
 * Turns the joystick keyboard's HID reports into application input. Each report is decoded on the
 * data-received callback into a key code and three axis values, then sent by current mode to
 * navigation, date picker, call-up, dialog or PTZ handlers. In PTZ modes the raw axes are also put
 * in a lock-guarded slot. A single background thread waits on an auto-reset event, takes the
 * latest sample and forwards scaled camera values. A periodic scheduler subscription, created by
 * Poll only for the two PTZ modes, pulses that event so a held stick is re-sent at the poll rate;
 * connect, mode changes and shutdown reset lights, rate and subscription.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Timers;

using GalaSoft.MvvmLight.Threading;

using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
using Dranetia.Phoenix.UI.Util.Keyboard;

using WpfUsbHidLibrary;
using WpfUsbHidLibrary.Devices;
using WpfUsbHidLibrary.USB.Classes;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    /// <summary>
    /// Shutdown disposes the joystick and sets _joyStick to null, which is why ModeInfo, Mode,
    /// SetLights and SyncAllLight check it for null before use.
    /// </summary>
    public class KBD5000JoystickInputDevice : InputDevice
    {
        /// <summary>
        /// Bounds passed to every Convert...ToCameraValue call in the processing loop, so PTZ
        /// handlers receive camera values in this range.
        /// </summary>
        public const int MINIMUM_PTZ_VALUE = -1000;
        public const int MAXIMUM_PTZ_VALUE = 1000;
        /// <summary>
        /// Divisor that scales raw x/y into navigation percentages. It is raised whenever a larger
        /// raw value arrives, and because it is static the raised value is shared by all instances.
        /// Example: at 700, raw 350 gives 50; after a raw 900 is seen, raw 450 gives 50.
        /// </summary>
        private static double AXIS_MAX = 700;
        /// <summary>
        /// With AXIS_MIN_PERCENTAGE, the clamp range JoystickMove applies to pan and tilt, since a
        /// raw value above AXIS_MAX can exceed 100 before AXIS_MAX is raised.
        /// </summary>
        private static readonly int AXIS_MAX_PERCENTAGE = 100;
        private static readonly int AXIS_MIN_PERCENTAGE = -100;
        /// <summary>
        /// Compared with pan and tilt to find a pure vertical or pure horizontal deflection.
        /// </summary>
        private static readonly int NO_CHANGE = 0;

        private readonly IScheduler _tickScheduler;
        private readonly IDeviceChangeNotifier _deviceChangeNotifier;
        private Thread _processingThread;
        /// <summary>
        /// Read by JoystickProcessingLoop on every pass; Shutdown sets it false to end the loop.
        /// </summary>
        private bool _running = true;
        /// <summary>
        /// One-shot latch: navigation steps and twist actions in call-up and date picker modes fire
        /// only while it is true, and each clears it. It is set again when the axis returns to
        /// centre (EmptyLastJoystickMove/EmptyLastJoystickTwist) or when a call-up mode is entered.
        /// Holding the stick therefore gives one step, not a stream.
        /// </summary>
        private bool _resetToZero = true;
        /// <summary>
        /// Milliseconds between repeated PTZ sends, read once from configuration in the
        /// constructor.
        /// </summary>
        private readonly int _ptzModePollRate;
        private IKBD5000Joystick _joyStick;
        /// <summary>
        /// Auto-reset, so each Set wakes the processing thread for one pass. It is set both by
        /// StoreJoystickData and by the periodic tick from Poll.
        /// </summary>
        private readonly AutoResetEvent _dataWaiter = new AutoResetEvent(false);
        /// <summary>
        /// Guards _currentJoystickData and _lastStoredJoystickDataWasZero, which the HID callback
        /// writes and the processing thread reads.
        /// </summary>
        private readonly object _joystickStoreSynchronizer = new object();
        /// <summary>
        /// Serialises report decoding and mode dispatch in JoystickDataReceived, so
        /// LastJoystickEvent and the latch are not updated by two reports at once.
        /// </summary>
        private readonly object _joystickDataInputSynchronizer = new object();
        /// <summary>
        /// Starts true, so a zero sample arriving before any movement is dropped by
        /// StoreJoystickData.
        /// </summary>
        private bool _lastStoredJoystickDataWasZero = true;
        private IJoystickData _currentJoystickData;
        /// <summary>
        /// Starts as Disposable.Empty so Poll, JoystickOnDisconnected and Shutdown can dispose it
        /// without a null check.
        /// </summary>
        private IDisposable _tickSubscription = Disposable.Empty;
        /// <summary>
        /// Minimum interval the processing loop waits before re-sending a sample with the same
        /// zero/non-zero state; set by DeterminePollRate.
        /// </summary>
        private int _currentPollRate;
        /// <summary>
        /// Makes J_SEL act once per press; cleared when a report with key code 0 (no key) arrives.
        /// </summary>
        private bool _jselPushed = false;
        private readonly System.Timers.Timer _iButtonLongPushTimer = new System.Timers.Timer(1000) { AutoReset = false };

        /// <summary>
        /// FocusLightOn and IrisLightOn choose what a PTZ twist does. While either is on, PTZ axis
        /// samples are not stored for the camera.
        /// </summary>
        private bool FocusLightOn { get; set; }
        private bool IrisLightOn { get; set; }
        private bool SyncAllLightOn { get; set; }

        /// <summary>
        /// Saves the most recent joystick event we processed.
        /// One array element per joystick axi
        /// </summary>
        private Int16[] LastJoystickEvent { get; set; }


        /// <summary>
        /// Gives the device its own new-thread scheduler for the tick and stopwatch, plus the
        /// shared DeviceChangeNotifier instance.
        /// </summary>
        public KBD5000JoystickInputDevice(IInputDeviceManager deviceManager, IKBD5000Joystick kbdJoystick, ISchedulerFactory schedulerFactory)
            : this(deviceManager, kbdJoystick, schedulerFactory.GetNewThreadScheduler("KBD5000JoystickInputDevice"), DeviceChangeNotifier.Instance)
        {
        }

        /// <summary>
        /// Order matters here: fields are set and the notifier started before Connect, because
        /// Connect can lead to JoystickOnConnected, which uses the scheduler and the poll rate.
        /// </summary>
        public KBD5000JoystickInputDevice(IInputDeviceManager deviceManager, IKBD5000Joystick kbdJoystick, IScheduler tickScheduler, IDeviceChangeNotifier deviceChangeNotifier)
            : base(deviceManager)
        {
            _tickScheduler = tickScheduler;
            _deviceChangeNotifier = deviceChangeNotifier;

            // When the setting is missing or not an integer, TryParse fails and 100 ms is used.
            if(!int.TryParse(ConfigurationManager.AppSettings["PhoenixInputDevice.PtzModeRateInMilliseconds"], out _ptzModePollRate))
            {
                //sets it to default value.
                _ptzModePollRate = 100;
            }

            _deviceChangeNotifier.Start();

            _joyStick = kbdJoystick;
            // Handlers are attached before Connect, so a connect notification raised by Connect
            // itself reaches JoystickOnConnected.
            _joyStick.OnConnected += JoystickOnConnected;
            _joyStick.OnDisconnected += JoystickOnDisconnected;
            _joyStick.DataReceived += JoystickDataReceived;
            _joyStick.Connect(); // Initiate listening only if a device is available, but do nothing if it is not

            FocusLightOn = false;
            IrisLightOn = false;

            // Slot 0 and 1 hold the last x/y that produced a navigation step; slot 2 holds a code
            // for the twist action in progress, so the matching stop can be issued on release.
            LastJoystickEvent = new Int16[3];

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the help request does
            // not run on the HID callback thread.
            _iButtonLongPushTimer.Elapsed += (s, e) => DeviceManager.ShowKeyboardShortcutHelp();
        }

        /// <summary>
        /// Decodes one report under the input lock. If HandleButtonPress returns true, the axes are
        /// not processed and no PTZ sample is stored for that report. Otherwise move and twist are
        /// handled, and in a PTZ mode with both lights off the raw axes are stored for the
        /// processing thread.
        /// </summary>
        private void JoystickDataReceived(object sender, DeviceDataEventArgs arg)
        {
            Byte[] data = arg.Data;
            Int16 xAxis = 0;
            Int16 yAxis = 0;
            Int16 zAxis = 0;
            lock (_joystickDataInputSynchronizer)
            {
                KBD5000Data.InputData inputData = this._joyStick.ProcessData(data);
                // The first four bytes of the key array form one code that is compared against
                // KbdButtons values; 0 means no key is down.
                Int32 keyValue = BitConverter.ToInt32(inputData.kbdInputs.Keys, 0);
                xAxis = (Int16)inputData.kbdInputs.Joystick[0];
                yAxis = (Int16)inputData.kbdInputs.Joystick[1];
                zAxis = (Int16)inputData.kbdInputs.Joystick[2];

                Log.DebugFormat("KBD data received. Mode {0} on thread {1}", CurrentMode, Thread.CurrentThread.ManagedThreadId);
                Log.DebugFormat("key : {0:X}  x: {1}, y: {2}", keyValue, xAxis, yAxis);

                // True only for the FOCUS, I, IRIS, J_SEL and PRESET1 cases, even when the mode
                // made the button do nothing. Key code 0 and unknown codes return false, so their
                // axes are still processed.
                if (HandleButtonPress(keyValue))
                {
                    return;
                }

                HandleJoystickMove(xAxis, yAxis);
                HandleJoystickTwist(zAxis);
            }

            // Runs outside the input lock on the axis values copied inside it. Storing has its own
            // lock shared with the processing thread.
            if (IsCurrentModeAPtzMode() && !FocusLightOn && !IrisLightOn)
            {
                IJoystickData newJoystickData = new KBD5000JoystickData
                {
                    X = xAxis,
                    Y = yAxis,
                    Z = zAxis,
                    U = 0
                };
                StoreJoystickData(newJoystickData);
            }
        }

        /// <summary>
        /// True when the axis is centred, or when it was deflected before and now points the other
        /// way. Example: last 300, now -200 gives true; last 0, now -200 gives false.
        /// </summary>
        private bool ZeroOrChangedDirection(Int16 currentAxis, Int16 lastAxis)
        {
            return currentAxis == 0 ||
                   (lastAxis != 0 && OppositeSigns(currentAxis, lastAxis));
        }

        /// <summary>
        /// Acts as a release only when both axes are centred or reversed. Example: last (300, 0)
        /// and now (-50, 0): x reversed, y zero, so the stop runs and the latch is re-armed for the
        /// next push.
        /// </summary>
        private void HandleJoystickMove(Int16 xAxis, Int16 yAxis)
        {
            if(xAxis > AXIS_MAX)
            {
                AXIS_MAX = Convert.ToDouble(xAxis);
            }
            if (yAxis > AXIS_MAX)
            {
                AXIS_MAX = Convert.ToDouble(yAxis);
            }

            if (ZeroOrChangedDirection(xAxis, LastJoystickEvent[0]) &&
                ZeroOrChangedDirection(yAxis, LastJoystickEvent[1]))
            {
                if (LastJoystickEvent[0] != 0 || LastJoystickEvent[1] != 0)
                {
                    //Stop movement
                    EmptyLastJoystickMove();
                }
            }
            else if (xAxis != 0 || yAxis != 0)
            {
                // The manager is asked for navigation mode on every deflection, but a step is only
                // issued if the mode is already navigation or date picker. LastJoystickEvent is
                // updated only in that case.
                DeviceManager.WantNavigationMode();
                if (CurrentMode == InputDeviceMode.NAVIGATION || 
                    CurrentMode == InputDeviceMode.DATE_PICKER)
                {
                    // Example: raw x 350 with AXIS_MAX 700 gives 0.5 × 100 = 50. Convert.ToInt32
                    // rounds halves to even, so 2.5 becomes 2.
                    int pan = Convert.ToInt32((Convert.ToDouble(xAxis) / AXIS_MAX) * 100);
                    int tilt = Convert.ToInt32((Convert.ToDouble(yAxis) / AXIS_MAX) * 100);
                    JoystickMove(pan, tilt);

                    LastJoystickEvent[0] = xAxis;
                    LastJoystickEvent[1] = yAxis;
                }
            }
        }

        /// <summary>
        /// After clamping, a step is made only for a pure axis deflection. Pan exactly 0 steps up
        /// or down by the sign of tilt; tilt exactly 0 steps right or left. A diagonal such as pan
        /// 10 with tilt 5 does nothing. Each step is followed at once by a stop and clears the
        /// latch.
        /// </summary>
        private void JoystickMove(int pan, int tilt)
        {
            if (pan > AXIS_MAX_PERCENTAGE)
            {
                pan = AXIS_MAX_PERCENTAGE;
            }
            else if (pan < AXIS_MIN_PERCENTAGE)
            {
                pan = AXIS_MIN_PERCENTAGE;
            }
            if (tilt > AXIS_MAX_PERCENTAGE)
            {
                tilt = AXIS_MAX_PERCENTAGE;
            }
            else if (tilt < AXIS_MIN_PERCENTAGE)
            {
                tilt = AXIS_MIN_PERCENTAGE;
            }

            if (pan == NO_CHANGE)
            {
                // Example: pan 0, tilt 40 in navigation mode gives NavigateUp then NavigateStop. A
                // later report with tilt 60 does nothing until the stick is centred.
                if (tilt > 0)
                {
                    if (_resetToZero)
                    {
                        if (CurrentMode == InputDeviceMode.NAVIGATION)
                        {
                            GetNavigationModeInput().NavigateUp();
                            GetNavigationModeInput().NavigateStop();
                        }
                        else if (CurrentMode == InputDeviceMode.DATE_PICKER)
                        {
                            GetDatePickerModeInput().DatePickerUp();
                            GetDatePickerModeInput().DatePickerStop();
                        }
                        _resetToZero = false;
                    }
                }else if (tilt < 0)
                {
                    if (_resetToZero)
                    {
                        if (CurrentMode == InputDeviceMode.NAVIGATION)
                        {
                            GetNavigationModeInput().NavigateDown();
                            GetNavigationModeInput().NavigateStop();
                        }
                        else if (CurrentMode == InputDeviceMode.DATE_PICKER)
                        {
                            GetDatePickerModeInput().DatePickerDown();
                            GetDatePickerModeInput().DatePickerStop();
                        }
                        _resetToZero = false;
                    }
                }
            }
            else if (pan > 0)
            {
                if (tilt == NO_CHANGE)
                {
                    if (_resetToZero)
                    {
                        if (CurrentMode == InputDeviceMode.NAVIGATION)
                        {
                            GetNavigationModeInput().NavigateRight();
                            GetNavigationModeInput().NavigateStop();
                        }
                        else if (CurrentMode == InputDeviceMode.DATE_PICKER)
                        {
                            GetDatePickerModeInput().DatePickerRight();
                            GetDatePickerModeInput().DatePickerStop();
                        }
                        _resetToZero = false;
                    }
                }
            }
            else if (pan < 0)
            {
                if (tilt == NO_CHANGE)
                {
                    if (_resetToZero)
                    {
                        if (CurrentMode == InputDeviceMode.NAVIGATION)
                        {
                            GetNavigationModeInput().NavigateLeft();
                            GetNavigationModeInput().NavigateStop();
                        }
                        else if (CurrentMode == InputDeviceMode.DATE_PICKER)
                        {
                            GetDatePickerModeInput().DatePickerLeft();
                            GetDatePickerModeInput().DatePickerStop();
                        }
                        _resetToZero = false;
                    }
                }
            }
        }

        /// <summary>
        /// In PTZ mode, twist drives focus or iris when a light is on and is repeated on every
        /// report, with no latch. With both lights off it only records a zoom code, because the z
        /// value reaches the camera through the stored sample. In call-up and date picker modes,
        /// the latch makes each twist act once.
        /// </summary>
        private void HandleJoystickTwist(Int16 zAxis)
        {
            if (CurrentMode == InputDeviceMode.PTZ)
            {
                // On release, the code in slot 2 selects the stop: 180/181 stop focus and 182/183
                // stop iris. Zoom codes need none here, because the zero sample stored by
                // JoystickDataReceived stops the camera.
                if (zAxis == 0 && LastJoystickEvent[2] != 0)
                {
                    //Stop PTZ axis Zoom-Focus-Iris
                    if (LastJoystickEvent[2] == 180 ||
                        LastJoystickEvent[2] == 181)
                    {
                        GetPtzModeInput().StopFocus();
                    }
                    else if (LastJoystickEvent[2] == 182 ||
                             LastJoystickEvent[2] == 183)
                    {
                        GetPtzModeInput().StopIris();
                    }
                    EmptyLastJoystickTwist();
                }
                else if (zAxis != 0)
                {
                    if (zAxis > 0)
                    {
                        //Focus Far
                        if (FocusLightOn)
                        {
                            GetPtzModeInput().IncreaseFocus();
                            LastJoystickEvent[2] = 180;
                        }
                        else if (IrisLightOn)
                        {
                            GetPtzModeInput().CloseIris();
                            LastJoystickEvent[2] = 183;
                        }
                        else
                        {
                            //Zoom out
                            LastJoystickEvent[2] = 217;
                        }
                    }
                    else if (zAxis < 0)
                    {
                        if (FocusLightOn)
                        {
                            GetPtzModeInput().DecreaseFocus();
                            LastJoystickEvent[2] = 181;
                        }
                        else if (IrisLightOn)
                        {
                            GetPtzModeInput().OpenIris();
                            LastJoystickEvent[2] = 182;
                        }
                        else
                        {
                            //Zoom In
                            LastJoystickEvent[2] = 218;
                        }
                    }
                }
            }
            else if (IsCurrentModeACallUpMode())
            {
                // Only a negative twist has an effect in call-up modes: one Backspace per twist
                // until the twist returns to zero.
                if (zAxis == 0 && LastJoystickEvent[2] != 0)
                {
                    EmptyLastJoystickTwist();
                }
                else
                {
                    if (zAxis < 0 && _resetToZero)
                    {
                        GetAssignDataSourceModeInput().Backspace();
                        LastJoystickEvent[2] = 219;
                        _resetToZero = false;
                    }
                }
            }
            else if (CurrentMode == InputDeviceMode.DATE_PICKER)
            {
                // A twist gives one jump per deflection, left for negative and right for positive.
                // Returning to zero sends DatePickerStop and re-arms the latch.
                if (zAxis == 0 && LastJoystickEvent[2] != 0)
                {
                    GetDatePickerModeInput().DatePickerStop();
                    EmptyLastJoystickTwist();
                }
                else
                {
                    if (zAxis < 0)
                    {
                        if (_resetToZero)
                        {
                            GetDatePickerModeInput().DatePickerJumpLeft();
                            LastJoystickEvent[2] = 220;
                            _resetToZero = false;
                        }
                    }
                    else if (zAxis > 0)
                    {
                        if (_resetToZero)
                        {
                            GetDatePickerModeInput().DatePickerJumpRight();
                            LastJoystickEvent[2] = 221;
                            _resetToZero = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Associated KBD5000 button key with InputDeviceKeys and calls the keyboardInput 
        /// related to the button
        /// </summary>
        private bool HandleButtonPress(Int32 keyValue)
        {
            // Each case that breaks returns true and so suppresses axis handling for the report,
            // even when the current mode made the button do nothing.
            switch (keyValue)
            {
                case (Int32)KBD5000Data.KbdButtons.FOCUS:
                    if (CurrentMode == InputDeviceMode.PTZ)
                    {
                        // The focus light toggles only in PTZ mode; FocusLight also turns the iris
                        // flag off, so at most one of the two is on.
                        FocusLightOn = !FocusLightOn;
                        FocusLight(FocusLightOn);
                    }
                    break;
                case (Int32)KBD5000Data.KbdButtons.I:
                    if ( CurrentMode != InputDeviceMode.DIALOG_ENTER )
                    {
                        //expected behavior: starts a one second timer (1sec or longer push) on "i" button down
                        _iButtonLongPushTimer.Start();
                    }
                    break;
                case (Int32)KBD5000Data.KbdButtons.IRIS:
                    // The same button toggles the iris light in PTZ mode and toggles synced
                    // playback in other modes except DIALOG_ENTER.
                    if (CurrentMode == InputDeviceMode.PTZ)
                    {
                        IrisLightOn = !IrisLightOn;
                        IrisLight(IrisLightOn);
                    }
                    else if ( CurrentMode != InputDeviceMode.DIALOG_ENTER )
                    {
                        DeviceManager.ToggleSyncPlayback();
                    }
                    break;
                case (Int32)KBD5000Data.KbdButtons.J_SEL:
                    // The first matching branch wins: locking playback speed, then date picker
                    // enter, dialog enter, closing the call-up dialog, and otherwise toggling PTZ
                    // input mode with the Alt state.
                    if (!_jselPushed)
                    {
                        _jselPushed = true;
                        if (CurrentMode == InputDeviceMode.PLAYBACK &&
                            KBD5000.ShuttleIsControllingSpeed &&
                            !KBD5000.PlaybackSpeedLocked)
                        {
                            KBD5000.PlaybackSpeedLocked = true;
                        }
                        else if (CurrentMode == InputDeviceMode.DATE_PICKER)
                        {
                            GetDatePickerModeInput().DatePickerEnter();
                        }
                        else if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
                        {
                            GetDialogEnterModeInput().DialogEnter();
                        }
                        else if (IsCurrentModeACallUpMode())
                        {
                            GetAssignDataSourceModeInput().CloseCellCallUpDialog();
                        }
                        else
                        {
                            DeviceManager.TogglePtzInputMode(KeysDown.IsAltKeyHeldDown());
                        }
                    }
                    break;
                case (Int32)KBD5000Data.KbdButtons.PRESET1:
                    // Only PRESET1 is handled here. It sends PTZ home in a PTZ mode or goes to a
                    // preset in a call-up mode.
                    if (IsCurrentModeAPtzMode())
                    {
                        GetPtzModeInput().PtzHome();
                    }
                    else if (IsCurrentModeACallUpMode())
                    {
                        GetAssignDataSourceModeInput().GoToPreset();
                    }
                    break;
                case 0:
                    if ( _iButtonLongPushTimer.Enabled )
                    {
                        //stop the one second timer and invoke navigation mode
                        _iButtonLongPushTimer.Stop();
                        DeviceManager.ExitFullscreenOrToggleNavigationInputMode();
                    }
                    if (_jselPushed)
                    {
                        _jselPushed = false;
                    }
                    // Returns false so the axes in this all-keys-released report are still
                    // processed.
                    return false;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// HOME is sent before FOCUS in both cases. Turning focus on stores a zero sample, which
        /// stops camera movement unless the last stored sample was already zero.
        /// </summary>
        private void FocusLight(Boolean on)
        {
             _joyStick.JoystickLightOnOff(KBD5000Data.Preset.HOME);
            
            if (on)
            {
                _joyStick.JoystickLightOnOff(KBD5000Data.Preset.FOCUS);
                IrisLightOn = false;
                StoreJoystickData(new KBD5000JoystickData { X = 0, Y = 0, Z = 0, U = 0 });
            }
        }

        /// <summary>
        /// Same pattern as FocusLight, with the IRIS preset and the focus flag cleared.
        /// </summary>
        private void IrisLight(Boolean on)
        {
             _joyStick.JoystickLightOnOff(KBD5000Data.Preset.HOME);

            if (on)
            {
                 _joyStick.JoystickLightOnOff(KBD5000Data.Preset.IRIS);
                FocusLightOn = false;
                StoreJoystickData(new KBD5000JoystickData { X = 0, Y = 0, Z = 0, U = 0 });
            }
        }

        /// <summary>
        /// RESET is always sent first, then SYNC_ON only when turning on. The flag is set here only
        /// on the on path; ModeInfo sets it in both cases.
        /// </summary>
        private void SyncAllLight(Boolean on)
        {
            if (_joyStick != null)
            {
                _joyStick.JoystickLightOnOff(KBD5000Data.Preset.RESET);
                if (on)
                {
                    _joyStick.JoystickLightOnOff(KBD5000Data.Preset.SYNC_ON);
                    SyncAllLightOn = true;
                }
            }
        }
        /// <summary>
        /// Clearing x/y and re-arming the latch lets the next deflection produce a fresh step.
        /// </summary>
        private void EmptyLastJoystickMove()
        {
            LastJoystickEvent[0] = 0;
            LastJoystickEvent[1] = 0;
            _resetToZero = true;
        }

        private void EmptyLastJoystickTwist()
        {
            LastJoystickEvent[2] = 0;
            _resetToZero = true;
        }

        /// <summary>
        /// The processing thread keeps running after a disconnect; it sleeps in one-second steps
        /// while IsDeviceConnected is false.
        /// </summary>
        private void JoystickOnDisconnected()
        {
            DeviceManager.Disconnected(DeviceTypeId.KBD5000);
            _tickSubscription.Dispose();
        }

        /// <summary>
        /// After the thread check, lights, poll rate, manager notification and tick subscription
        /// are reset for the current mode on every reconnect.
        /// </summary>
        private void JoystickOnConnected()
        {
            if (_processingThread == null)
            {
                // Data processing thread should only be started once
                // regardless of how many times the device is lost/found
                _processingThread = new Thread(JoystickProcessingLoop)
                {
                    Name = "KBD5000JoystickInputDevice",
                    IsBackground = true,
                    Priority = ThreadPriority.Normal
                };
                _processingThread.Start();
            }

            SetLights();
            DeterminePollRate();

            DeviceManager.Connected(DeviceTypeId.KBD5000);
            Poll();
        }

        /// <summary>
        /// Each pass waits for a tick or a stored sample, takes the latest sample, skips it outside
        /// PTZ modes or when all axes are zero, throttles repeats, and sends scaled camera values.
        /// Example with a 100 ms rate: a held deflection ticked every 100 ms is sent about every
        /// other tick, because only strictly more than 100 ms counts.
        /// </summary>
        private void JoystickProcessingLoop()
        {
            IJoystickData joystickDataToProcess = null;
            IStopwatch stopWatch = Scheduler.StartStopwatch(_tickScheduler);
            IJoystickData lastSentJoystickData = null;
            while (_running)
            {
                if (!_joyStick.IsDeviceConnected)
                {
                    Thread.Sleep(1000);
                    continue;
                }

                // The 250 ms timeout lets the loop recheck _running and the connection state when
                // no ticks or samples arrive.
                if (!_dataWaiter.WaitOne(250))
                {
                    continue;
                }

                lock (_joystickStoreSynchronizer)
                {
                    joystickDataToProcess = _currentJoystickData;
                }

                if (joystickDataToProcess == null)
                {
                    continue;
                }

                if (!IsCurrentModeAPtzMode())
                {
                    continue;
                }

                // Zero samples are not sent from here; StoreJoystickData sends the stop directly
                // when it stores one.
                if (joystickDataToProcess.X == 0 &&
                    joystickDataToProcess.Y == 0 &&
                    joystickDataToProcess.Z == 0)
                {
                    // nothing to process at this time
                    continue;
                }

                // A sample whose zero/non-zero state differs from the last one sent goes out at
                // once; a sample with the same state waits until the poll interval has passed.
                if (lastSentJoystickData != null
                    && lastSentJoystickData.IsZero == joystickDataToProcess.IsZero
                    && !HasEnoughTimeElapsedToSendNewData(stopWatch))
                {
                    continue;
                }

                Int32 cameraZ = joystickDataToProcess.ConvertJoystickZValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);
                Int32 cameraX = joystickDataToProcess.ConvertJoystickXValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);
                Int32 cameraY = joystickDataToProcess.ConvertJoystickYValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);
                Int32 cameraU = joystickDataToProcess.ConvertJoystickUValueToCameraValue(MINIMUM_PTZ_VALUE, MAXIMUM_PTZ_VALUE);
                GetPtzModeInput().HandleData(cameraX, cameraY, cameraZ, cameraU);
                lastSentJoystickData = joystickDataToProcess;
                // The stopwatch restarts after each send, so the interval is measured from the
                // last send, not from the last tick.
                stopWatch = Scheduler.StartStopwatch(_tickScheduler);
            }
        }

        private bool HasEnoughTimeElapsedToSendNewData(IStopwatch stopWatch)
        {
            // Strictly greater: with a 100 ms rate, exactly 100 ms elapsed is not enough.
            return stopWatch.Elapsed.TotalMilliseconds > _currentPollRate;
        }

        private bool OppositeSigns( Int16 a, Int16 b)
        {
            // XOR sets the sign bit only when the sign bits differ. Example: 5 ^ -3 is negative,
            // so true; 0 counts as non-negative, so (0, -3) also gives true.
            return ((a ^ b) < 0);
        }

        private void StoreJoystickData(IJoystickData newJoystickData)
        {
            lock (_joystickStoreSynchronizer)
            {
                // Repeated zero samples are dropped, so a centred stick is not sent to the camera
                // on every report.
                if (_lastStoredJoystickDataWasZero && newJoystickData.IsZero)
                {   // Duplicate Zero the each poll if not sent continuously provides camera instability
                    return;
                }

                _currentJoystickData = newJoystickData;
                _lastStoredJoystickDataWasZero = newJoystickData.IsZero;
                // A zero sample is sent to the PTZ handler immediately, inside the lock, because
                // the processing loop skips zero samples.
                if (_currentJoystickData.X == 0 &&
                    _currentJoystickData.Y == 0 &&
                    _currentJoystickData.Z == 0)
                {
                    GetPtzModeInput().HandleData(_currentJoystickData.X, _currentJoystickData.Y, _currentJoystickData.Z, 0);
                }

                // Wakes the processing thread for a non-zero sample; for a zero sample the thread
                // finds it zero and skips it.
                _dataWaiter.Set();
            }
        }

        /// <summary>
        /// Called to set device state based on Phoenix work mode
        /// </summary>
        /// <param name="modeInfo">InputDeviceModeInfo</param>
        public override void ModeInfo(InputDeviceModeInfo modeInfo)
        {
            // While the device is disconnected the sync state is not recorded, so the lights do
            // not show it after a reconnect.
            if (_joyStick == null || !_joyStick.IsDeviceConnected)
            {
                return;
            }

            switch (modeInfo)
            {
                case InputDeviceModeInfo.SYNC_ALL_IN:
                {
                    SyncAllLightOn = true;
                    SyncAllLight(SyncAllLightOn);
                    break;
                }

                case InputDeviceModeInfo.SYNC_ALL_OUT:
                {
                    SyncAllLightOn = false;
                    SyncAllLight(SyncAllLightOn);
                    break;
                }

                default:
                    Log.DebugFormat("Unknown InputDeviceModeInfo : {0}", modeInfo);
                    return;
            }
        }

        /// <summary>
        /// Called to set device state based on Phoenix work mode
        /// </summary>
        /// <param name="inputDeviceMode">InputDeviceMode</param>
        public override void Mode(InputDeviceMode inputDeviceMode)
        {
            // A mode change that arrives while disconnected is ignored and CurrentMode keeps its
            // old value.
            if (CurrentMode == inputDeviceMode ||
                _joyStick == null || !_joyStick.IsDeviceConnected)
            {
                return;
            }

            CurrentMode = inputDeviceMode;

            // Assure proper keyboardInput can construct and assign appropriate input device keys
            if(IsCurrentModeACallUpMode())
            {
                // Re-arms the latch so the first twist or step in the call-up mode is not
                // swallowed by a latch left cleared in the earlier mode.
                _resetToZero = true;
            }

            // Focus and iris selection are always cleared on a mode change, so a PTZ twist returns
            // to zoom.
            FocusLightOn = false;
            IrisLightOn = false;

            Log.DebugFormat("MODE: {0}", CurrentMode);
            SetLights();
            DeterminePollRate();
            Poll();
        }

        /// <summary>
        /// Lights one preset per mode: PTZ, DIGITAL_PTZ, both call-up modes and DIALOG_ENTER each
        /// have their own, and every other mode gets RESET.
        /// </summary>
        private void SetLights()
        {
            if (_joyStick == null)
            {
                Log.Debug("null _joyStick");
                return;
            }

            if (CurrentMode == InputDeviceMode.PTZ)
            {
                _joyStick.JoystickLightOnOff(KBD5000Data.Preset.HOME);
            }
            else if (CurrentMode == InputDeviceMode.DIGITAL_PTZ)
            {
                _joyStick.JoystickLightOnOff(KBD5000Data.Preset.DIGITAL_PTZ);
            }
            else if (CurrentMode == InputDeviceMode.CALL_UP)
            {
                _joyStick.JoystickLightOnOff( KBD5000Data.Preset.MONITOR_TILE);
            }
            else if (CurrentMode == InputDeviceMode.CALL_UP_CELL_ON)
            {
                _joyStick.JoystickLightOnOff( KBD5000Data.Preset.MONITOR_EXPAND);
            }
            else if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
            {
                _joyStick.JoystickLightOnOff( KBD5000Data.Preset.TRIP_SET);
            }
            else
            {
                _joyStick.JoystickLightOnOff( KBD5000Data.Preset.RESET);
            }
        }

        private void DeterminePollRate()
        {
            if (CurrentMode == InputDeviceMode.PTZ)
            {
               _currentPollRate = _ptzModePollRate;
            }
            else if (CurrentMode == InputDeviceMode.DIGITAL_PTZ)
            {
                // Integer division: with the default 100 ms, DIGITAL_PTZ uses 25 ms; a configured
                // value below 4 gives 0.
                _currentPollRate = _ptzModePollRate /4;
            }
            else
            {
                _currentPollRate = _ptzModePollRate;
            }
        }

        private void Poll()
        {
            // The previous subscription is always disposed first, so at most one periodic tick is
            // active.
            _tickSubscription.Dispose();
            
            if (CurrentMode == InputDeviceMode.DIGITAL_PTZ || CurrentMode == InputDeviceMode.PTZ)
            {
                // A rate of 0 from DeterminePollRate falls back to the configured rate. Example:
                // configured 3 ms gives 0 in DIGITAL_PTZ, so ticks run every 3 ms.
                int pollRate = _currentPollRate == 0 ? _ptzModePollRate : _currentPollRate;

                _tickSubscription = Scheduler.SchedulePeriodic(_tickScheduler, TimeSpan.FromMilliseconds(pollRate), () =>
                {
                    // The tick only signals the processing thread; the thread decides whether the
                    // held sample is re-sent.
                    _dataWaiter.Set(); 
                });
            }
        }

        /// <summary>
        /// Clears _running before disposing the joystick and the tick, so the loop exits after its
        /// current wait. The notifier is stopped first, and the timer is disposed last.
        /// </summary>
        public override void Shutdown()
        {
            _deviceChangeNotifier.Stop();
            _running = false;
            var disposable = _joyStick as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                _joyStick = null;
            }

            _tickSubscription.Dispose();
            if (_processingThread != null)
            {
                // In case of a lost of connection through hardware problem - it is the only way to get the thread to exits so it doesn't hold up shutdown
                _processingThread.Abort();
            }

            _iButtonLongPushTimer.Dispose();
        }
    }
}
