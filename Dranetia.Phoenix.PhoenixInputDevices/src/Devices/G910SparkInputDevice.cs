/*
 * Builds a G910 input device for a Spark keyboard, using the shared G910 behaviour with nothing
 * added.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    using WpfUsbHidLibrary.Devices;    

    using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

    public class G910SparkInputDevice : G910InputDevice
    {
        public G910SparkInputDevice(IInputDeviceManager deviceManager, IG910SparkKeyboard g910) : base(deviceManager, g910)
        {
        }
    }
}
