/*
 * Contract for each input device: shutdown, mode switching and mode information.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IInputDevice
    {
        void Shutdown();
        void Mode(InputDeviceMode inputDeviceMode);
        void ModeInfo(InputDeviceModeInfo modeInfo);
    }
}
