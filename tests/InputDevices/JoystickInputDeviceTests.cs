using System.Linq;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using WpfUsbHidLibrary.Devices;
using WpfUsbHidLibrary.USB.Classes;
using Xunit;
using Hat = WpfUsbHidLibrary.Devices.LogitechExtreme3DPro.HatSwitchPosition;
using Key = WpfUsbHidLibrary.Devices.LogitechExtreme3DPro.Keys;
using SpacemouseKey = WpfUsbHidLibrary.Devices.SpacemousePro.Keys;

namespace Dranetia.Phoenix.Tests.InputDevices
{
    /// <summary>
    /// Runs one test at a time with the other HID device tests, sharing no simulated device between
    /// parallel runs.
    /// </summary>
    [Collection("HID devices")]
    public class JoystickInputDeviceTests
    {
        /// <summary>
        /// HandleData carries four comma-separated integers. A pan right has a positive first value
        /// and zero for the other three.
        /// </summary>
        private static void AssertPanRight(string handleData)
        {
            Assert.NotNull(handleData);
            // int.Parse throws on anything that is not a number, so a malformed payload fails the
            // test.
            var values = handleData.Substring("HandleData ".Length).Split(',').Select(int.Parse).ToArray();
            Assert.True(values[0] > 0);
            Assert.Equal(new[] { 0, 0, 0 }, values.Skip(1));
        }

        [Fact]
        public void SpacemouseKnobAndButtonsActByMode()
        {
            var hardware = new SimulatedHidDevice(SpacemousePro.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new SpacemouseInputDevice(manager, new SpacemousePro());
            try
            {
                // Construction alone reports the connection, before any input report.
                Assert.Equal(new[] { "Connected SPACEMOUSE" }, manager.Calls);

                manager.Clear();
                hardware.SendReport(Reports.SpacemouseRotation(300, 0, 0));
                hardware.SendReport(Reports.SpacemouseRotation(0, 0, 0));
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.ONE));
                // Releasing the buttons produces no call.
                hardware.SendReport(Reports.SpacemouseButtons());
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.FIT));
                // a report of an unknown kind
                hardware.SendReport(9, 1, 2);
                // Only one call per action: the release report and the unknown report add nothing.
                Assert.Equal(new[] { "NavigateRight", "NavigateStop", "TogglePtzInputMode False", "ToggleFullscreen" }, manager.Calls);

                device.Mode(InputDeviceMode.PLAYBACK);
                manager.Clear();
                hardware.SendReport(Reports.SpacemouseRotation(0, -300, 0));
                hardware.SendReport(Reports.SpacemouseRotation(0, 0, 0));
                hardware.SendReport(Reports.SpacemouseRotation(0, 0, 300));
                // Returning to rest stops the speed auto-increment. A twist on the third axis
                // stops it again before SpeedForward.
                Assert.Equal(new[] { "Play", "StopSpeedAutoIncrement", "StopSpeedAutoIncrement", "SpeedForward" }, manager.Calls);
                // Leaves the knob at rest so the next mode starts from zero.
                hardware.SendReport(Reports.SpacemouseRotation(0, 0, 0));

                device.Mode(InputDeviceMode.PTZ);
                // Entering PTZ writes an output report to the device.
                Assert.Equal(new byte[] { 0x04, 1 }, hardware.OutputReports.Last());
                manager.Clear();
                hardware.SendReport(Reports.SpacemouseRotation(200, 0, 0));
                // Movement data is awaited with WaitFor rather than read straight after the
                // report.
                AssertPanRight(manager.WaitFor(c => c.StartsWith("HandleData ")));
                manager.Clear();
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.ESCAPE));
                hardware.SendReport(Reports.SpacemouseButtons());
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.TOP));
                // pushing the knob down
                hardware.SendReport(Reports.SpacemouseStraight(0, 0, 340));
                hardware.SendReport(Reports.SpacemouseRotation(0, 0, 0));
                // Movement data keeps arriving in PTZ, so it is filtered out before comparing the
                // button actions.
                Assert.Equal(new[] { "CloseIris", "StopIris", "PtzHome", "ExitFullscreenOrToggleNavigationInputMode" },
                    manager.Calls.Where(c => !c.StartsWith("HandleData")));

                device.Mode(InputDeviceMode.DATE_PICKER);
                manager.Clear();
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.ONE));
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.FIT));
                // In the date picker ONE does nothing and FIT enters.
                Assert.Equal(new[] { "DatePickerEnter" }, manager.Calls);

                device.Mode(InputDeviceMode.DIALOG_ENTER);
                manager.Clear();
                hardware.SendReport(Reports.SpacemouseButtons(SpacemouseKey.ONE));
                hardware.SendReport(Reports.SpacemouseRotation(300, 0, 0));
                // In DIALOG_ENTER the rotation adds nothing.
                Assert.Equal(new[] { "DialogEnter" }, manager.Calls);
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }

        [Fact]
        public void LogitechStickHatAndButtonsActByMode()
        {
            var hardware = new SimulatedHidDevice(LogitechExtreme3DPro.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new LogitechExtreme3DProInputDevice(manager, new LogitechExtreme3DPro(), new SchedulerFactory());
            try
            {
                Assert.Equal(new[] { "Connected LOGITECH_EXTREME_3D_PRO" }, manager.Calls);

                manager.Clear();
                hardware.SendReport(Reports.Logitech(hat: Hat.E));
                hardware.SendReport(Reports.Logitech());
                hardware.SendReport(Reports.Logitech(x: 300));
                hardware.SendReport(Reports.Logitech());
                hardware.SendReport(Reports.Logitech(pressed: Key.Button2));
                hardware.SendReport(Reports.Logitech());
                hardware.SendReport(Reports.Logitech(pressed: Key.Trigger));
                hardware.SendReport(Reports.Logitech());
                // a short report
                hardware.SendReport(Reports.Logitech(pressed: Key.Button11).Take(7).ToArray());
                // The hat and the stick both navigate and stop the same way. Button2 toggles PTZ
                // input mode and Trigger leaves fullscreen.
                Assert.Equal(new[] { "NavigateRight", "NavigateStop", "NavigateRight", "NavigateStop", "TogglePtzInputMode False",
                    "ExitFullscreenOrToggleNavigationInputMode" }, manager.Calls);

                device.Mode(InputDeviceMode.PLAYBACK);
                manager.Clear();
                hardware.SendReport(Reports.Logitech(hat: Hat.N));
                hardware.SendReport(Reports.Logitech(hat: Hat.S));
                hardware.SendReport(Reports.Logitech(hat: Hat.E));
                hardware.SendReport(Reports.Logitech());
                // Hat N plays, S pauses and E speeds forward. Releasing the hat stops the
                // auto-increment.
                Assert.Equal(new[] { "Play", "Pause", "SpeedForward", "StopSpeedAutoIncrement" }, manager.Calls);

                device.Mode(InputDeviceMode.PTZ);
                manager.Clear();
                hardware.SendReport(Reports.Logitech(x: 200));
                AssertPanRight(manager.WaitFor(c => c.StartsWith("HandleData ")));
                hardware.SendReport(Reports.Logitech());
                // Centring the stick sends an explicit all-zero HandleData so the camera stops.
                Assert.NotNull(manager.WaitFor("HandleData 0,0,0,0"));
                manager.Clear();
                // with the shift button (7) held, button 6 works the iris
                hardware.SendReport(Reports.Logitech(pressed: new[] { Key.Button7, Key.Button6 }));
                // Releasing button 6 with button 7 still held stops the iris.
                hardware.SendReport(Reports.Logitech(pressed: Key.Button7));
                hardware.SendReport(Reports.Logitech());
                Assert.Equal(new[] { "OpenIris", "StopIris" }, manager.Calls.Where(c => !c.StartsWith("HandleData")));

                device.Mode(InputDeviceMode.DATE_PICKER);
                manager.Clear();
                hardware.SendReport(Reports.Logitech(pressed: Key.Button2));
                hardware.SendReport(Reports.Logitech(hat: Hat.W));
                // In the date picker Button2 enters and hat W moves left.
                Assert.Equal(new[] { "DatePickerEnter", "DatePickerLeft" }, manager.Calls);

                device.Mode(InputDeviceMode.DIALOG_ENTER);
                manager.Clear();
                hardware.SendReport(Reports.Logitech(pressed: Key.Button2));
                Assert.Equal(new[] { "DialogEnter" }, manager.Calls);
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }
    }
}
