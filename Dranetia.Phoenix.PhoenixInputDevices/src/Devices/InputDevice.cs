/*
 * Abstract base for input devices that tracks the current input mode and exposes the device
 * manager through typed accessors for each mode's input interface. Subclasses must implement Mode,
 * and may override ModeInfo and Shutdown, which do nothing by default.
 */
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    public abstract class InputDevice : IInputDevice
    {
        /// <summary>
        /// This is the starting mode until a subclass sets CurrentMode.
        /// </summary>
        InputDeviceMode _currentMode = InputDeviceMode.NAVIGATION;

        public string Name { get; set; }
        protected InputDeviceMode CurrentMode { get { return _currentMode; } set { _currentMode = value; } }

        public InputDevice(IInputDeviceManager deviceManager)
        {
            DeviceManager = deviceManager;
        }

        public IInputDeviceManager DeviceManager { get; set; }

        /// <summary>
        /// Each accessor uses an as-cast, so it returns null when the manager does not implement
        /// that mode's interface.
        /// </summary>
        protected IPtzModeInput GetPtzModeInput()
        {
            return DeviceManager as IPtzModeInput;
        }
        protected IPlaybackModeInput GetPlaybackModeInput()
        {
            return DeviceManager as IPlaybackModeInput;
        }
        protected INavigationModeInput GetNavigationModeInput()
        {
            return DeviceManager as INavigationModeInput;
        }
        protected IAssignDataSourceModeInput GetAssignDataSourceModeInput()
        {
            return DeviceManager as IAssignDataSourceModeInput;
        }
        protected IDatePickerModeInput GetDatePickerModeInput()
        {
            return DeviceManager as IDatePickerModeInput;
        }
        protected IDialogEnterModeInput GetDialogEnterModeInput()
        {
            return DeviceManager as IDialogEnterModeInput;
        }

        public virtual void ModeInfo( InputDeviceModeInfo modeInfo )
        {
        }

        public abstract void Mode(InputDeviceMode mode);

        public virtual void Shutdown()
        {}

        /// <summary>
        /// PTZ and DIGITAL_PTZ both count; the mode is read once, so both comparisons use the same
        /// value.
        /// </summary>
        protected bool IsCurrentModeAPtzMode()
        {
            var currentMode = CurrentMode;
            return currentMode == InputDeviceMode.PTZ
                   || currentMode == InputDeviceMode.DIGITAL_PTZ;
        }

        /// <summary>
        /// Both CALL_UP and CALL_UP_CELL_ON count as call-up modes.
        /// </summary>
        protected bool IsCurrentModeACallUpMode()
        {
            var currentMode = CurrentMode;
            return currentMode == InputDeviceMode.CALL_UP
                   || currentMode == InputDeviceMode.CALL_UP_CELL_ON;
        }
    }

}
