using System.Linq;
using System.Threading;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.PhoenixInputDevices;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using WpfUsbHidLibrary.Devices;
using WpfUsbHidLibrary.USB.Classes;
using Xunit;
using Buttons = WpfUsbHidLibrary.Devices.KBD5000Data.KbdButtons;

namespace Dranetia.Phoenix.Tests.InputDevices
{
    /// <summary>
    /// Runs one test at a time with the other HID device tests, so simulated devices never overlap.
    /// </summary>
    [Collection("HID devices")]
    public class KBD5000InputDeviceTests
    {
        [Fact]
        public void KeypadButtonsActByMode()
        {
            var hardware = new SimulatedHidDevice(KBD5000Keypad.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new KBD5000KeypadInputDevice(manager, new KBD5000Keypad());
            try
            {
                Assert.Equal(new[] { "Connected KBD5000" }, manager.Calls);

                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.FourCell));
                hardware.SendReport(Reports.Kbd(Buttons.Call));
                hardware.SendReport(Reports.Kbd(Buttons.Fullscreen));
                hardware.SendReport(Reports.Kbd(Buttons.Shift));
                // a joystick button is no keypad button
                hardware.SendReport(Reports.Kbd(Buttons.J_SEL));
                // In the default mode Shift and the joystick button give no call. Fullscreen
                // switches to one cell.
                Assert.Equal(new[] { $"ChangeLayout {LayoutType.FOUR_CELL}", "ShowCellCallUpDialog", $"ChangeLayout {LayoutType.ONE_CELL}" }, manager.Calls);

                manager.Clear();
                device.Mode(InputDeviceMode.CALL_UP);
                // CALL_UP changes the keypad lights to the SHIFT_ON preset.
                Assert.Equal(KBD5000Data.LightReport(KBD5000Data.Preset.SHIFT_ON), hardware.OutputReports.Last());
                hardware.SendReport(Reports.Kbd(Buttons.Call));
                hardware.SendReport(Reports.Kbd(Buttons.Fullscreen));
                hardware.SendReport(Reports.Kbd(Buttons.Shift));
                // The same three buttons give other actions in CALL_UP, and Shift now acts.
                Assert.Equal(new[] { "AssignDataSource", "CellSelect", "MonitorSelect" }, manager.Calls);

                manager.Clear();
                device.Mode(InputDeviceMode.DIALOG_ENTER);
                Assert.Equal(KBD5000Data.LightReport(KBD5000Data.Preset.GREEN), hardware.OutputReports.Last());
                hardware.SendReport(Reports.Kbd(Buttons.Call));
                // In DIALOG_ENTER the keypad gives no call for Call.
                Assert.Empty(manager.Calls);
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }

        [Fact]
        public void JoystickMovesAndButtonsActByMode()
        {
            var hardware = new SimulatedHidDevice(KBD5000Joystick.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new KBD5000JoystickInputDevice(manager, new KBD5000Joystick(), new SchedulerFactory());
            try
            {
                // navigation: one step per push
                manager.Clear();
                hardware.SendReport(Reports.Kbd(x: 350));
                hardware.SendReport(Reports.Kbd(x: 300));
                hardware.SendReport(Reports.Kbd());
                hardware.SendReport(Reports.Kbd(y: -350));
                hardware.SendReport(Reports.Kbd());
                // Every deflected report asks for navigation mode, but a direction is sent only
                // once per push. The second x report adds no NavigateRight.
                Assert.Equal(new[] { "WantNavigationMode", "NavigateRight", "NavigateStop", "WantNavigationMode",
                    "WantNavigationMode", "NavigateDown", "NavigateStop" }, manager.Calls);

                // PTZ: the stick drives the camera, the focus button turns the twist into focus
                device.Mode(InputDeviceMode.PTZ);
                // PTZ lights the HOME preset.
                Assert.Equal(KBD5000Data.LightReport(KBD5000Data.Preset.HOME), hardware.OutputReports.Last());
                manager.Clear();
                hardware.SendReport(Reports.Kbd(x: 300));
                var move = manager.WaitFor(c => c.StartsWith("HandleData "));
                Assert.NotNull(move);
                // Same check as a pan right: first value positive, the other three zero.
                var values = move.Substring("HandleData ".Length).Split(',').Select(int.Parse).ToArray();
                Assert.True(values[0] > 0);
                Assert.Equal(new[] { 0, 0, 0 }, values.Skip(1));
                hardware.SendReport(Reports.Kbd());
                // Centring sends an all-zero HandleData to stop the camera.
                Assert.NotNull(manager.WaitFor("HandleData 0,0,0,0"));
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.FOCUS));
                hardware.SendReport(Reports.Kbd(z: 100));
                hardware.SendReport(Reports.Kbd());
                hardware.SendReport(Reports.Kbd(Buttons.PRESET1));
                // With focus on, a twist increases focus and its release stops it. PRESET1 in PTZ
                // goes home.
                Assert.Equal(new[] { "IncreaseFocus", "StopFocus", "PtzHome" }, manager.Calls.Where(c => !c.StartsWith("HandleData")));

                device.Mode(InputDeviceMode.DATE_PICKER);
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.J_SEL));
                hardware.SendReport(Reports.Kbd());
                hardware.SendReport(Reports.Kbd(z: -100));
                hardware.SendReport(Reports.Kbd());
                // In the date picker J_SEL enters, a left twist jumps left and centring stops.
                Assert.Equal(new[] { "DatePickerEnter", "DatePickerJumpLeft", "DatePickerStop" }, manager.Calls);

                device.Mode(InputDeviceMode.CALL_UP);
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.J_SEL));
                hardware.SendReport(Reports.Kbd());
                hardware.SendReport(Reports.Kbd(z: -100));
                hardware.SendReport(Reports.Kbd());
                hardware.SendReport(Reports.Kbd(Buttons.PRESET1));
                // In CALL_UP, centring the twist adds nothing and PRESET1 goes to a preset.
                Assert.Equal(new[] { "CloseCellCallUpDialog", "Backspace", "GoToPreset" }, manager.Calls);

                device.Mode(InputDeviceMode.DIALOG_ENTER);
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.J_SEL));
                hardware.SendReport(Reports.Kbd());
                Assert.Equal(new[] { "DialogEnter" }, manager.Calls);

                device.Mode(InputDeviceMode.PLAYBACK);
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.IRIS));
                hardware.SendReport(Reports.Kbd(Buttons.I));
                hardware.SendReport(Reports.Kbd());
                Assert.Equal(new[] { "ToggleSyncPlayback", "ExitFullscreenOrToggleNavigationInputMode" }, manager.Calls);

                device.ModeInfo(InputDeviceModeInfo.SYNC_ALL_IN);
                // Mode info alone changes the lights, without changing the mode.
                Assert.Equal(KBD5000Data.LightReport(KBD5000Data.Preset.SYNC_ON), hardware.OutputReports.Last());
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }

        [Fact]
        public void TurningFocusOnWhileTheStickIsHeldStopsTheCamera()
        {
            var hardware = new SimulatedHidDevice(KBD5000Joystick.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new KBD5000JoystickInputDevice(manager, new KBD5000Joystick(), new SchedulerFactory());
            try
            {
                device.Mode(InputDeviceMode.PTZ);
                hardware.SendReport(Reports.Kbd(x: 300));
                // Waits for a non-zero move so the camera is moving before focus is switched on.
                Assert.NotNull(manager.WaitFor(c => c.StartsWith("HandleData ") && c != "HandleData 0,0,0,0"));

                // The stick stays deflected in this report, yet a stop must follow.
                hardware.SendReport(Reports.Kbd(Buttons.FOCUS, x: 300));

                Assert.NotNull(manager.WaitFor("HandleData 0,0,0,0"));
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }

        [Fact]
        public void JogAndShuttleActByMode()
        {
            var hardware = new SimulatedHidDevice(KBD5000Jog.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var messenger = new Messenger();
            // Its own Messenger, not the shared default, so messages from other tests cannot reach
            // this device.
            var device = new KBD5000JogInputDevice(manager, new KBD5000Jog(), messenger, new SchedulerFactory());
            try
            {
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.PREV));
                hardware.SendReport(Reports.Kbd(Buttons.MARK));
                hardware.SendReport(Reports.Kbd(Buttons.VIEW));
                hardware.SendReport(Reports.Kbd(Buttons.BOOKMARK));
                Assert.Equal(new[] { "Previous", "LoadLastViewedCamera", "ToggleFullscreen", "AddBookmark" }, manager.Calls);

                device.Mode(InputDeviceMode.PLAYBACK);
                Assert.Equal(KBD5000Data.LightReport(KBD5000Data.Preset.PLAYER_LIGHT), hardware.OutputReports.Last());
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.PLAY_PAUSE));
                hardware.SendReport(Reports.Kbd(jog: 1));
                // The jog steps one frame per click.
                Assert.Equal(new[] { "TogglePlayPause 1", "StepForward" }, manager.Calls);
                hardware.SendReport(Reports.Kbd(shuttle: 3));
                // Shuttle position 3 plays at speed 8. Back at rest it plays at speed 1.
                Assert.NotNull(manager.WaitFor("Play 8"));
                hardware.SendReport(Reports.Kbd());
                Assert.NotNull(manager.WaitFor("Play 1"));
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.CLOCK_PRESSED));
                hardware.SendReport(Reports.Kbd());
                // The clock button goes live in playback.
                Assert.NotNull(manager.WaitFor("Live"));
                // the shuttle's playback actions run 150 ms late: let the last one pass
                Thread.Sleep(300);

                device.Mode(InputDeviceMode.CALL_UP);
                manager.Clear();
                hardware.SendReport(Reports.Kbd(jog: -1));
                hardware.SendReport(Reports.Kbd(shuttle: -2));
                hardware.SendReport(Reports.Kbd(Buttons.CLOCK_PRESSED));
                hardware.SendReport(Reports.Kbd());
                // In CALL_UP both jog and shuttle to the left give Backspace, and the clock jumps
                // to a time.
                Assert.Equal(new[] { "Backspace", "Backspace", "JumpToTime" }, manager.Calls);

                device.Mode(InputDeviceMode.DIALOG_ENTER);
                manager.Clear();
                hardware.SendReport(Reports.Kbd(Buttons.PREV));
                // In DIALOG_ENTER the jog panel gives no call.
                Assert.Empty(manager.Calls);

                device.Mode(InputDeviceMode.NAVIGATION);
                // A backward twist mimicked by message, with no report from the hardware.
                messenger.Send(new KBD5000JogInputDeviceMessage(KBD5000JogInputDeviceMessage.CommandType.MimicTwistDirectionBackward));
                Assert.NotNull(manager.WaitFor("StepBack"));
                // The mimicked twist first toggles playback, then steps back.
                Assert.Equal(new[] { "TogglePlayback", "StepBack" }, manager.Calls);
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }
    }
}
