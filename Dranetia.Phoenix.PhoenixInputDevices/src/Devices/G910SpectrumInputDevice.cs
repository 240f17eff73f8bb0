/*
 * Builds a G910 input device for a Spectrum keyboard, using the shared G910 behaviour with nothing
 * added.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

    using WpfUsbHidLibrary.Devices;    

    public class G910SpectrumInputDevice : G910InputDevice
    {
        public G910SpectrumInputDevice(IInputDeviceManager deviceManager, IG910SpectrumKeyboard g910) : base(deviceManager, g910)
        {
        }
    }
}
