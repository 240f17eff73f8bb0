using System.Linq;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using WpfUsbHidLibrary.Devices;
using WpfUsbHidLibrary.USB.Classes;
using Xunit;
using GKey = WpfUsbHidLibrary.Devices.GSeriesKeyboard.GKeys;
using MKey = WpfUsbHidLibrary.Devices.GSeriesKeyboard.MKeys;

namespace Dranetia.Phoenix.Tests.InputDevices
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, so the simulated HID devices never
    /// overlap.
    /// </summary>
    [Collection("HID devices")]
    public class GSeriesInputDeviceTests
    {
        [Fact]
        public void G710KeysLoadTheShortcutOfTheirBank()
        {
            var hardware = new SimulatedHidDevice(G710Keyboard.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new G710InputDevice(manager, new G710Keyboard());
            try
            {
                // No M key has been pressed yet, so the first bank applies and G3 loads shortcut
                // 3.
                hardware.SendReport(Reports.GKeys(GKey.G3));
                // Choosing a bank loads no shortcut by itself.
                hardware.SendReport(Reports.GKeys(m: MKey.M2));
                hardware.SendReport(Reports.GKeys(GKey.G1));
                // the G710 has no G7
                hardware.SendReport(Reports.GKeys(GKey.G7));
                // The numbers fit (bank − 1) × 18 + G key: G1 in M2 is 18 + 1 = 19.
                Assert.Equal(new[] { "Connected G710", "LoadShortcut 3", "LoadShortcut 19" }, manager.Calls);
                // Choosing the bank writes an output report to the keyboard. This is the last one
                // sent.
                Assert.Equal(new byte[] { 0x02, 1 << 1 }, hardware.OutputReports.Last());
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }

        [Fact]
        public void G910KeysLoadTheShortcutOfTheirBank()
        {
            var hardware = new SimulatedHidDevice(G910SpectrumKeyboard.PRODUCT);
            hardware.Plug();
            var manager = new RecordingInputDeviceManager();
            var device = new G910SpectrumInputDevice(manager, new G910SpectrumKeyboard());
            try
            {
                hardware.SendReport(Reports.GKeys(GKey.G9, MKey.M3));
                // Same rule for the G910: G9 in M3 is 2 × 18 + 9 = 45.
                Assert.Equal(new[] { "Connected G910", "LoadShortcut 45" }, manager.Calls);
            }
            finally
            {
                device.Shutdown();
                hardware.Unplug();
            }
        }
    }
}
