/*
 * Translates raw 8-byte reports from the Logitech Extreme 3D Pro joystick into commands for the
 * shared input device manager and the playback, navigation, date picker, dialog and PTZ handlers,
 * depending on the current input mode. The device's DataReceived callback filters out repeats,
 * maps pressed keys to button bits, and sends each report down one path: buttons, hat switch, or
 * stick axes. Hat and stick input in PTZ modes is not acted on directly; it is stored under a lock
 * and signalled through an AutoResetEvent. A background thread wakes on that signal or on a
 * periodic tick, throttles by poll rate and sends pan, tilt, zoom and focus speeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Threading;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
using WpfUsbHidLibrary.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Util;
using Dranetia.Phoenix.UI.Util.Keyboard;
using Dranetia.Phoenix.Common.Util.Joystick;
using ButtonCommands = Dranetia.Phoenix.Common.Util.Joystick.ButtonCommands;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
	/// <summary>
	/// Connects to the device as soon as it is built, and releases it through Shutdown, which also
	/// calls Dispose.
	/// </summary>
	public class LogitechExtreme3DProInputDevice : JoystickInputDevice, IDisposable
	{
		/// <summary>
		/// Gives the periodic PTZ ticks their own new-thread scheduler from the factory, so they do
		/// not share a thread with other scheduled work.
		/// </summary>
		public LogitechExtreme3DProInputDevice(IInputDeviceManager deviceManager, ILogitechExtreme3DPro logitechExtreme3DPro, ISchedulerFactory schedulerFactory) : this(deviceManager, logitechExtreme3DPro, schedulerFactory.GetNewThreadScheduler("LogitechExtreme3DProInputDevice"))
		{
		}

		/// <summary>
		/// Zero state of the last stick sample handled outside PTZ, used to react only when the
		/// stick leaves or returns to centre; reset to true on connect, disconnect and entry to
		/// navigation mode.
		/// </summary>
		private bool _lastJoystickDataWasZero = true;
		/// <summary>
		/// Zero state of the last sample handed to the processing thread; starts true, so centred
		/// samples are dropped until the stick first moves.
		/// </summary>
		private bool _lastStoredJoystickDataWasZero = true;
		/// <summary>
		/// Ends the processing loop when cleared; the loop checks it once per pass, so it can take
		/// up to about a second to exit.
		/// </summary>
		private bool _running = true;
		private readonly object _joystickStoreSynchronizer = new object();
		/// <summary>
		/// Wakes the processing thread, either for newly stored data or for a periodic tick;
		/// AutoResetEvent means several Sets before one wait count as one wake-up.
		/// </summary>
		private readonly AutoResetEvent _dataWaiter = new AutoResetEvent(false);

		/// <summary>
		/// Holds the current periodic tick so Poll, disconnect and Dispose can stop it;
		/// Disposable.Empty lets it be disposed before any polling starts.
		/// </summary>
		private IDisposable _tickSubscription = Disposable.Empty;
		
		/// <summary>
		/// Output range passed to the stick-to-camera conversions, so every PTZ speed is requested
		/// within -1000 to 1000.
		/// </summary>
		public const int MINIMUM_PTZ_VALUE = -1000;
		public const int MAXIMUM_PTZ_VALUE = 1000;

		private System.Threading.Thread _processingThread;

		private const int REPORT_LENGTH = 8;
		/// <summary>
		/// Copy of the last report received, compared against each new report; it starts as all
		/// zeros.
		/// </summary>
		private readonly byte[] _prevReportData = new byte[REPORT_LENGTH];

		private readonly int _navigationModePollRate;
		private readonly int _ptzModePollRate;

		/// <summary>
		/// Dead-zone fractions from configuration, applied to
		/// LogitechExtreme3DProDataBase.DefaultSlice when the mode changes.
		/// </summary>
		private readonly double _ptzModeDeadZonePercentage;
		private readonly double _navigationModeDeadZonePercentage;

		private ILogitechExtreme3DPro _logitechExtreme3DPro;
		private IJoystickData _currentJoystickData;
		/// <summary>
		/// Minimum spacing in milliseconds between PTZ sends with the same zero state; set by
		/// DeterminePollRate and by navigation mode.
		/// </summary>
		private int _currentPollRate;

		private readonly IScheduler _tickScheduler;

		/// <summary>
		/// Maps a uint button bit to the device key it is reported as; data handling looks up the
		/// bit for each pressed key, and CheckForSpecificKeyDownOrUps indexes it directly by bit,
		/// so those bits must stay in the map.
		/// </summary>
		public Dictionary<uint, LogitechExtreme3DPro.Keys> KeyMap = new Dictionary<uint, LogitechExtreme3DPro.Keys> {
			{16777216u, LogitechExtreme3DPro.Keys.Trigger},
			{2048u, LogitechExtreme3DPro.Keys.Button2},
			{4u, LogitechExtreme3DPro.Keys.Button3},
			{8u, LogitechExtreme3DPro.Keys.Button4},
			{1024u, LogitechExtreme3DPro.Keys.Button5},
			{512u, LogitechExtreme3DPro.Keys.Button6},
			{33554432u, LogitechExtreme3DPro.Keys.Button7},
			{2u, LogitechExtreme3DPro.Keys.Button8},
			{8192u, LogitechExtreme3DPro.Keys.Button9},
			{4096u, LogitechExtreme3DPro.Keys.Button10},
			{256u, LogitechExtreme3DPro.Keys.Button11},
			{16384u, LogitechExtreme3DPro.Keys.Button12},
		};

		/// <summary>
		/// These values serve both as KeyMap lookups and as bit masks cleared from Buttons when
		/// shift remaps them in PTZ mode.
		/// </summary>
		public uint DecreaseFocusKey = 4u;
		public uint IncreaseFocusKey = 8u;
		public uint CloseIrisKey = 1024u;
		public uint OpenIrisKey = 512u;

		public uint ShowHelpKey = 2u;

		/// <summary>
		/// Held-state flags, updated once per button report, so a release can be told apart from a
		/// key that was never pressed.
		/// </summary>
		private bool _escapeKeyDown, _shiftKeyDown, _decreaseFocusDown, _increaseFocusDown, _closeIrisDown, _openIrisDown;

		public LogitechExtreme3DProInputDevice(IInputDeviceManager deviceManager, ILogitechExtreme3DPro logitechExtreme3DPro, IScheduler tickScheduler) : base(deviceManager)
		{
			_tickScheduler = tickScheduler;
			_logitechExtreme3DPro = logitechExtreme3DPro;

			// Each setting falls back to its default when it is missing or does not parse.
			NameValueCollection configSettings = ConfigurationManager.AppSettings;
			if (!int.TryParse(configSettings["PhoenixInputDevice.PtzModeRateInMilliseconds"],
				    out _ptzModePollRate))
			{
				_ptzModePollRate = 100; //Default
			}

			if (!int.TryParse(configSettings["PhoenixInputDevice.NavigationModeRateInMilliseconds"],
				    out _navigationModePollRate))
			{
				_navigationModePollRate = 100; //Default
			}
			
			// Parsed with en-US rules and only AllowDecimalPoint, so "0.25" gives 0.25, while a
			// value with a sign or surrounding spaces such as "-0.2" fails and the default is
			// used.
			if (!double.TryParse(configSettings["PhoenixInputDevice.NavigationModeDeadZonePercentage"],
				    NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out _navigationModeDeadZonePercentage))
			{
				_navigationModeDeadZonePercentage = 0.5; //Default
			}

			if (!double.TryParse(configSettings["PhoenixInputDevice.PtzModeDeadZonePercentage"],
				NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out _ptzModeDeadZonePercentage))
			{
				_ptzModeDeadZonePercentage = 0.1; //Default
			}


			// Starts with the navigation dead zone; this is set on the type itself, not on one
			// instance, and Mode switches it later.
			LogitechExtreme3DProDataBase.DefaultSlice = _navigationModeDeadZonePercentage;

			_logitechExtreme3DPro.OnConnected += LogitechExtreme3DProOnConnected;
			_logitechExtreme3DPro.OnDisconnected += LogitechExtreme3DProOnDisconnected;
			_logitechExtreme3DPro.DataReceived += LogitechExtreme3DProDataReceived;

			// Handlers are attached before Connect, so a connection made inside this call still
			// reaches LogitechExtreme3DProOnConnected.
			_logitechExtreme3DPro.Connect();
		}

		public override void Shutdown()
		{
			// Cleared first so the processing loop begins winding down before the device goes
			// away.
			_running = false;
			// Calling dispose() should close the device connection.
			var disposableDevice = _logitechExtreme3DPro as IDisposable;
			if (disposableDevice != null)
			{
				disposableDevice.Dispose();
				// Cleared so Mode treats the device as disconnected afterwards; a device that is
				// not IDisposable keeps its reference.
				_logitechExtreme3DPro = null;
			}

			this.Dispose();
		}

		public override void Mode(InputDeviceMode inputDeviceMode)
		{
			// Does nothing when the mode is unchanged, or when the device is missing or not
			// connected, so a mode set while disconnected is not applied.
			if (CurrentMode == inputDeviceMode || _logitechExtreme3DPro?.IsDeviceConnected != true)
			{
				return;
			}

			CurrentMode = inputDeviceMode;

			if (IsCurrentModeAPtzMode())
			{
				LogitechExtreme3DProDataBase.DefaultSlice = _ptzModeDeadZonePercentage;
				DeterminePollRate();
			}
			else if (CurrentMode == InputDeviceMode.NAVIGATION)
			{
				LogitechExtreme3DProDataBase.DefaultSlice = _navigationModeDeadZonePercentage;
				// Navigation uses its own poll rate, and resetting the zero flag makes the next
				// off-centre stick sample count as a change of direction.
				_currentPollRate = _navigationModePollRate;
				_lastJoystickDataWasZero = true;
			}

			// Restarts or stops the periodic tick to match the new mode.
			Poll();
		}

		/// <summary>
		/// Compares every byte and also copies every byte, even after a difference is found, so the
		/// stored copy always matches the latest report; an all-zero first report therefore equals
		/// the initial copy and counts as unchanged.
		/// </summary>
		private bool HasReportDataChanged(byte[] data)
		{
			var hasChanged = false;
			for (var x = 0; x < data.Length; x++)
			{
				if (!hasChanged && data[x] != _prevReportData[x])
				{
					hasChanged = true;
				}

				_prevReportData[x] = data[x];
			}

			return hasChanged;
		}

		/// <summary>
		/// Renders each byte as two hex digits and eight bits, highest bit first; 0x0A becomes
		/// "[0A]" and "[00001010]".
		/// </summary>
		private void LogReportData(byte[] data, string extra = "")
		{
			var hex = "";
			var bin = "";
			for (var x = 0; x < data.Length; x++)
			{
				hex += "[" + data[x].ToString("X2") + "]";
				bin += "[";
				for (var c = 7; c >= 0; c--)
				{
					bin += (data[x] & (1 << c)) > 0 ? "1" : "0";
				}

				bin += "]";
			}

			Log.Debug("X3D: HEX " + hex + ", BIN " + bin + extra);
		}

		private void LogitechExtreme3DProDataReceived(object sender, DeviceDataEventArgs args)
		{
			byte[] data = args.Data;
			// Reports of any other length are ignored without being stored, so they do not affect
			// change detection.
			if (data.Length != REPORT_LENGTH)
			{
				return;
			}

			// Identical consecutive reports are dropped, so a held stick or button produces no
			// repeated handling until something in the report changes.
			if (!HasReportDataChanged(data))
			{
				return;
			}

			var logitechExtreme3DProData = _logitechExtreme3DPro.ProcessData(data);

			IJoystickData joystickData = new LogitechExtreme3DProDataBase();

			// Buttons.
			if ((logitechExtreme3DProData.ReportType & LogitechExtreme3DPro.ReportType.BUTTONS) == LogitechExtreme3DPro.ReportType.BUTTONS)
			{
				// A pressed key missing from KeyMap raises inside the lookup; the exception is
				// logged at debug level and only that key is skipped.
				foreach (var pressedKey in logitechExtreme3DProData.PressedKeys)
				{
					try
					{
						joystickData.Buttons |= KeyMap.KeyByValue(pressedKey);
					}
					catch (Exception e)
					{
						Log.DebugException(e);
					}
				}

				// Must run before HandleButtons because it rewrites Buttons for shifted keys in
				// PTZ mode and updates the held-key flags.
				CheckForSpecificKeyDownOrUps(logitechExtreme3DProData, joystickData);

				HandleButtons(joystickData);
			}

			// Hat Switch.
			if ((logitechExtreme3DProData.ReportType & LogitechExtreme3DPro.ReportType.HAT_SWITCH) ==
				LogitechExtreme3DPro.ReportType.HAT_SWITCH ||
				(logitechExtreme3DProData.HatSwitch != (int)LogitechExtreme3DPro.HatSwitchPosition.NONE && IsCurrentModeAPtzMode()))
			{
				// The hat switch takes priority: whenever it is reported, or is off-centre in a
				// PTZ mode, the stick axes in the same report are ignored.
				HandleHatSwitch(logitechExtreme3DProData.HatSwitch);
			}
			else if ((logitechExtreme3DProData.ReportType & LogitechExtreme3DPro.ReportType.JOYSTICK) ==
				LogitechExtreme3DPro.ReportType.JOYSTICK)
			{
				// Joystick.
				joystickData.X = logitechExtreme3DProData.X;
				joystickData.Y = logitechExtreme3DProData.Y;
				joystickData.Z = logitechExtreme3DProData.Z;
				// This device reports no fourth axis, so the focus speed derived from U is always
				// computed from zero here.
				joystickData.U = 0;

				HandleJoystick(joystickData);
			}
		}

		/// <summary>
		/// In PTZ modes the sample is handed to the processing thread; in other modes it only acts
		/// when the stick leaves or returns to centre.
		/// </summary>
		private void HandleJoystick(IJoystickData joystickData)
		{
			if (IsCurrentModeAPtzMode())
			{
				StoreJoystickData(joystickData);
			}
			else
			{
				// Edge-triggered, so holding the stick in one direction gives a single call, and
				// the return to centre gives one more.
				if (DirectionHasChanged(joystickData))
				{
					switch (CurrentMode)
					{
						case InputDeviceMode.PLAYBACK:
							HandlePlaybackControl(joystickData, KeysDown.IsShiftKeyHeldDown() || _shiftKeyDown);
							break;

						case InputDeviceMode.NAVIGATION:
							HandleNavigationControl(joystickData);
							break;
						
						case InputDeviceMode.DATE_PICKER:
							HandleDatePickerControl(joystickData);
							break;
					}
				}
			}

			// Updated in every mode so the zero state stays current when switching from PTZ back
			// to another mode.
			_lastJoystickDataWasZero = joystickData.IsZero;
		}

		/// <summary>
		/// Modes not listed, such as dialog enter, ignore the hat switch.
		/// </summary>
		private void HandleHatSwitch(int value)
		{
			switch (CurrentMode)
			{
				case InputDeviceMode.PLAYBACK:
					HandleHatSwitchPlaybackControl(value, KeysDown.IsShiftKeyHeldDown() || _shiftKeyDown);
					break;

				case InputDeviceMode.NAVIGATION:
					HandleHatSwitchNavigationControl(value);
					break;
						
				case InputDeviceMode.DATE_PICKER:
					HandleHatSwitchDatePickerControl(value);
					break;

				case InputDeviceMode.PTZ:
				case InputDeviceMode.DIGITAL_PTZ:
				case InputDeviceMode.CALL_UP:
				case InputDeviceMode.CALL_UP_CELL_ON:
					HandleHatSwitchJoystickControl(value);
					break;
			}
		}

		/// <summary>
		/// Diagonals count as their horizontal side, so NE behaves like E; any other value,
		/// including a released hat, stops speed auto-increment.
		/// </summary>
		private void HandleHatSwitchPlaybackControl(int value, bool allowFractionalSpeeds = false,
			bool autoIncrement = true)
		{
			switch (value)
			{
				case (int)LogitechExtreme3DPro.HatSwitchPosition.N:
					GetPlaybackModeInput().Play();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NE:
				case (int)LogitechExtreme3DPro.HatSwitchPosition.E:
				case (int)LogitechExtreme3DPro.HatSwitchPosition.SE:
					GetPlaybackModeInput().SpeedForward(allowFractionalSpeeds, autoIncrement);
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.S:
					GetPlaybackModeInput().Pause();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SW:
				case (int)LogitechExtreme3DPro.HatSwitchPosition.W:
				case (int)LogitechExtreme3DPro.HatSwitchPosition.NW:
					GetPlaybackModeInput().SpeedReverse(allowFractionalSpeeds, autoIncrement);
					break;

				default:
					GetPlaybackModeInput().StopSpeedAutoIncrement();
					break;
			}
		}

		/// <summary>
		/// Diagonals call two single-step moves in turn, and a released hat calls NavigateStop.
		/// </summary>
		private void HandleHatSwitchNavigationControl(int value)
		{
			switch (value)
			{
				case (int)LogitechExtreme3DPro.HatSwitchPosition.N:
					GetNavigationModeInput().NavigateUp();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NE:
					GetNavigationModeInput().NavigateUp();
					GetNavigationModeInput().NavigateRight();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.E:
					GetNavigationModeInput().NavigateRight();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SE:
					GetNavigationModeInput().NavigateRight();
					GetNavigationModeInput().NavigateDown();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.S:
					GetNavigationModeInput().NavigateDown();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SW:
					GetNavigationModeInput().NavigateDown();
					GetNavigationModeInput().NavigateLeft();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.W:
					GetNavigationModeInput().NavigateLeft();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NW:
					GetNavigationModeInput().NavigateLeft();
					GetNavigationModeInput().NavigateUp();
					break;

				default:
					GetNavigationModeInput().NavigateStop();
					break;
			}
		}
		
		/// <summary>
		/// Follows the same pattern as navigation: diagonals make two calls and a released hat
		/// calls DatePickerStop.
		/// </summary>
		private void HandleHatSwitchDatePickerControl(int value)
		{
			switch (value)
			{
				case (int)LogitechExtreme3DPro.HatSwitchPosition.N:
					GetDatePickerModeInput().DatePickerUp();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NE:
					GetDatePickerModeInput().DatePickerUp();
					GetDatePickerModeInput().DatePickerRight();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.E:
					GetDatePickerModeInput().DatePickerRight();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SE:
					GetDatePickerModeInput().DatePickerRight();
					GetDatePickerModeInput().DatePickerDown();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.S:
					GetDatePickerModeInput().DatePickerDown();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SW:
					GetDatePickerModeInput().DatePickerDown();
					GetDatePickerModeInput().DatePickerLeft();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.W:
					GetDatePickerModeInput().DatePickerLeft();
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NW:
					GetDatePickerModeInput().DatePickerLeft();
					GetDatePickerModeInput().DatePickerUp();
					break;

				default:
					GetDatePickerModeInput().DatePickerStop();
					break;
			}
		}

		private void HandleHatSwitchJoystickControl(int value)
		{
			// Builds a full-deflection stick sample from the hat position so PTZ cameras move
			// through the same processing path as the stick.
			IJoystickData joystickData = new LogitechExtreme3DProDataBase
			{
				U = 0,
				Z = 0
			};

			// Uses the magnitude of the X maximum for both axes, so diagonals move at full speed
			// on each axis.
			var max = Math.Abs(joystickData.MaximumX);
			switch (value)
			{
				case (int)LogitechExtreme3DPro.HatSwitchPosition.N:
					joystickData.X = 0;
					// Up is negative Y, matching the stick's axis direction.
					joystickData.Y = -max;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NE:
					joystickData.X = max;
					joystickData.Y = -max;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.E:
					joystickData.X = max;
					joystickData.Y = 0;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SE:
					joystickData.X = max;
					joystickData.Y = max;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.S:
					joystickData.X = 0;
					joystickData.Y = max;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.SW:
					joystickData.X = -max;
					joystickData.Y = max;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.W:
					joystickData.X = -max;
					joystickData.Y = 0;
					break;

				case (int)LogitechExtreme3DPro.HatSwitchPosition.NW:
					joystickData.X = -max;
					joystickData.Y = -max;
					break;

				default:
					joystickData.X = 0;
					joystickData.Y = 0;
					break;
			}

			// A released hat produces a zero sample, which is stored once to stop the camera, and
			// later zeros are dropped.
			StoreJoystickData(joystickData);
		}

		private void HandleButtons(IJoystickData joystickData)
		{
			// An empty button set does nothing, so releasing all buttons triggers no commands.
			if (ButtonCommands.AnyButtonsSet(joystickData.Buttons))
			{
				// Date picker and dialog enter take over all buttons: only the ActivatePtz
				// combination does anything, and every other command is skipped.
				if (CurrentMode == InputDeviceMode.DATE_PICKER)
				{
					if (ButtonCommands.ActivatePtzSet(joystickData.Buttons))
					{
						this.GetDatePickerModeInput().DatePickerEnter();
					}

					return;
				}

				if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
				{
					if (ButtonCommands.ActivatePtzSet(joystickData.Buttons))
					{
						GetDialogEnterModeInput().DialogEnter();
					}

					return;
				}

				if (ButtonCommands.EscapeSet(joystickData.Buttons) && CurrentMode != InputDeviceMode.DATE_PICKER)
				{
					DeviceManager.ExitFullscreenOrToggleNavigationInputMode();
				}

				if (ButtonCommands.ActivatePtzSet(joystickData.Buttons))
				{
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
					DeviceManager.ShowKeyboardShortcutHelp();
				}

				if (ButtonCommands.ActivateFullScreenSet(joystickData.Buttons))
				{
					DeviceManager.ToggleFullscreen();
				}

				// Next wins over Previous when both combinations are set in the same report.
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

				// Home applies in every mode that IsCurrentModeAPtzMode accepts, while iris and
				// focus are limited to plain PTZ.
				if (IsCurrentModeAPtzMode())
				{
					if (ButtonCommands.GoHomeSet(joystickData.Buttons))
					{
						GetPtzModeInput().PtzHome();
					}

					if (CurrentMode == InputDeviceMode.PTZ)
					{
						// Close takes priority over open, and stop is used only when neither is
						// set; focus below follows the same pattern.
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
		}

		/// <summary>
		/// True only when the sample crosses between centred and off-centre, not when it changes
		/// direction while off-centre.
		/// </summary>
		private bool DirectionHasChanged(IJoystickData joystickData)
		{
			return joystickData.IsZero != _lastJoystickDataWasZero;
		}

		private void StoreJoystickData(IJoystickData newJoystickData)
		{
			lock (_joystickStoreSynchronizer)
			{
				// Repeated centred samples are dropped, so the first zero after movement reaches
				// the thread to stop the camera and later zeros do not wake it.
				if (_lastStoredJoystickDataWasZero && newJoystickData.IsZero)
				{
					return;
				}

				_currentJoystickData = newJoystickData;
				_lastStoredJoystickDataWasZero = newJoystickData.IsZero;
				// Setting the event under the same lock that the loop reads under keeps the stored
				// reference and the signal together.
				_dataWaiter.Set();
			}
		}

		/// <summary>
		/// Tracks press and release of the shift, escape, focus, iris and help keys; with Button7
		/// held as shift, it swaps the focus and iris bits for other bits on press and on release,
		/// and swaps the help bit on press only.
		/// </summary>
		private void CheckForSpecificKeyDownOrUps(LogitechExtreme3DPro.LogitechExtreme3DProData logitechExtreme3DProData, IJoystickData joystickData)
		{
			// Indexing KeyMap by bit throws if the bit has been removed from the map.
			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[33554432u]))
			{
				_shiftKeyDown = true;
			}
			else if (_shiftKeyDown)
			{
				_shiftKeyDown = false;
			}

			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[16777216u]))
			{
				_escapeKeyDown = true;
			}
			else if (_escapeKeyDown)
			{
				_escapeKeyDown = false;
			}

			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[DecreaseFocusKey]))
			{
				_decreaseFocusDown = true;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					// Clears the plain bit before adding the replacement, so the unshifted command
					// does not fire as well.
					joystickData.Buttons &= ~DecreaseFocusKey;
					joystickData.Buttons |= 128u;
				}
			}
			else if (_decreaseFocusDown)
			{
				_decreaseFocusDown = false;
				// The release bit is sent only if shift is still held at release time; if shift is
				// let go first, no release bit is produced.
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~DecreaseFocusKey;
					joystickData.Buttons |= 2147483648u;
				}
			}

			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[IncreaseFocusKey]))
			{
				_increaseFocusDown = true;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~IncreaseFocusKey;
					joystickData.Buttons |= 64u;
				}
			}
			else if (_increaseFocusDown)
			{
				_increaseFocusDown = false;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~IncreaseFocusKey;
					joystickData.Buttons |= 1073741824u;
				}
			}

			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[CloseIrisKey]))
			{
				_closeIrisDown = true;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~CloseIrisKey;
					joystickData.Buttons |= 16u;
				}
			}
			else if (_closeIrisDown)
			{
				_closeIrisDown = false;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~CloseIrisKey;
					joystickData.Buttons |= 268435456u;
				}
			}

			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[OpenIrisKey]))
			{
				_openIrisDown = true;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~OpenIrisKey;
					joystickData.Buttons |= 32u;
				}
			}
			else if (_openIrisDown)
			{
				_openIrisDown = false;
				if (CurrentMode == InputDeviceMode.PTZ && _shiftKeyDown)
				{
					joystickData.Buttons &= ~OpenIrisKey;
					joystickData.Buttons |= 536870912u;
				}
			}

			// Help has no release handling; the swap happens only while shift and the help key are
			// both down.
			if (logitechExtreme3DProData.PressedKeys.Contains(KeyMap[ShowHelpKey]))
			{
				if (_shiftKeyDown)
				{
					joystickData.Buttons &= ~ShowHelpKey;
					joystickData.Buttons |= 1u;
				}
			}
		}

		private void LogitechExtreme3DProOnDisconnected()
		{
			// Reset so the first stick movement after reconnecting counts as a change.
			_lastJoystickDataWasZero = true;

			DeviceManager.Disconnected(DeviceTypeId.LOGITECH_EXTREME_3D_PRO);
			// Stops the periodic ticks; the processing thread keeps running and sleeps while the
			// device is disconnected.
			_tickSubscription.Dispose();
		}

		private void LogitechExtreme3DProOnConnected()
		{
			// The processing thread is created on the first connection only and is reused across
			// reconnects.
			if (_processingThread == null)
			{
				_processingThread = new System.Threading.Thread(LogitechExtreme3DProProcessingLoop);
				// Add a name to aid in debugging.
				_processingThread.Name = "LogitechExtreme3DProInputDevice";
				_processingThread.IsBackground = true;
				_processingThread.Priority = ThreadPriority.Normal;
				_processingThread.Start();
			}

			_lastJoystickDataWasZero = true;

			// Sets the poll rate before Poll, which reads it when starting the tick.
			DeterminePollRate();

			DeviceManager.Connected(DeviceTypeId.LOGITECH_EXTREME_3D_PRO);
			Poll();
		}

		/// <summary>
		/// Runs on the background thread until _running is cleared, and turns stored stick data
		/// into PTZ speed calls at the current poll rate.
		/// </summary>
		private void LogitechExtreme3DProProcessingLoop()
		{
			IJoystickData newJoystickData = null;
			IJoystickData oldJoystickData = null;

			var stopwatch = Scheduler.StartStopwatch(_tickScheduler);

			while (_running)
			{
				if (_logitechExtreme3DPro.IsDeviceConnected != true)
				{
					// Waits a second between connection checks while the device is disconnected.
					Thread.Sleep(MAXIMUM_PTZ_VALUE);
					continue;
				}

				// The 250 ms timeout lets the loop notice shutdown or a disconnect even when no
				// data or ticks arrive.
				if (!_dataWaiter.WaitOne(250))
				{
					continue;
				}

				lock (_joystickStoreSynchronizer)
				{
					// Only the reference is read under the lock; the sample itself is used outside
					// it.
					newJoystickData = _currentJoystickData;
				}

				// Stored data left over from a PTZ mode is not sent after switching to another
				// mode.
				if (newJoystickData == null || !IsCurrentModeAPtzMode())
				{
					continue;
				}

				// Throttles repeats: with a 100 ms rate, a sample with the same zero state 40 ms
				// after the last send is skipped but remains stored for the next tick, while a
				// change to or from centre is sent at once.
				if (oldJoystickData != null && (oldJoystickData == null ||
				                                oldJoystickData.IsZero == newJoystickData.IsZero) &&
				    stopwatch.Elapsed.TotalMilliseconds <= _currentPollRate)
				{
					continue;
				}

				var zoomSpeed = newJoystickData.ConvertJoystickZValueToCameraValue(
					LogitechExtreme3DProInputDevice.MINIMUM_PTZ_VALUE,
					LogitechExtreme3DProInputDevice.MAXIMUM_PTZ_VALUE);
				var panSpeed = newJoystickData.ConvertJoystickXValueToCameraValue(
					LogitechExtreme3DProInputDevice.MINIMUM_PTZ_VALUE,
					LogitechExtreme3DProInputDevice.MAXIMUM_PTZ_VALUE);
				var tiltSpeed = newJoystickData.ConvertJoystickYValueToCameraValue(
					LogitechExtreme3DProInputDevice.MINIMUM_PTZ_VALUE,
					LogitechExtreme3DProInputDevice.MAXIMUM_PTZ_VALUE);
				var focusSpeed = newJoystickData.ConvertJoystickUValueToCameraValue(
					LogitechExtreme3DProInputDevice.MINIMUM_PTZ_VALUE,
					LogitechExtreme3DProInputDevice.MAXIMUM_PTZ_VALUE);

				// Arguments go in pan, tilt, zoom, focus order, taken from the X, Y, Z and U axes.
				GetPtzModeInput().HandleData(panSpeed, tiltSpeed, zoomSpeed, focusSpeed);

				oldJoystickData = newJoystickData;
				// Restarted only after a send, so the throttle measures time since the last
				// command.
				stopwatch = Scheduler.StartStopwatch(_tickScheduler);
			}
		}

		private void DeterminePollRate()
		{
			switch (CurrentMode)
			{
				case InputDeviceMode.PTZ:
					_currentPollRate = _ptzModePollRate;
					break;
				case InputDeviceMode.DIGITAL_PTZ:
					// Digital PTZ polls four times as often, using integer division: 100 gives 25
					// ms.
					_currentPollRate = _ptzModePollRate / 4;
					break;
				default:
					_currentPollRate = _ptzModePollRate;
					break;
			}
		}

		private void Poll()
		{
			// Stop polling.
			_tickSubscription.Dispose();

			// Only PTZ and digital PTZ get periodic ticks; other modes are driven by reports
			// alone.
			if (CurrentMode != InputDeviceMode.DIGITAL_PTZ && CurrentMode != InputDeviceMode.PTZ)
			{
				return;
			}

			// A zero rate, such as 3 / 4 for digital PTZ, falls back to the configured PTZ rate so
			// the period is never zero.
			var pollRate = (_currentPollRate == 0) ? _ptzModePollRate : _currentPollRate;
			// Each tick wakes the loop so held stick data is resent at the poll rate even when no
			// new report arrives.
			_tickSubscription = Scheduler.SchedulePeriodic(_tickScheduler, TimeSpan.FromMilliseconds(pollRate),
				() => { _dataWaiter.Set(); });
		}

		public void Dispose()
		{
			try
			{
				// Abort and tick disposal share one try, so an exception from Abort skips
				// disposing the tick; both failures are only logged.
				_processingThread?.Abort();

				_tickSubscription.Dispose();
			}
			catch (Exception e)
			{
				Log.InfoException("Problem aborting processing thread.", e);
			}
		}
	}
}
