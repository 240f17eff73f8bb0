/*
 * The input device manager host brings the per-mode input interfaces (playback, PTZ, navigation,
 * data source assignment, date picker and dialog enter) together into one object. It keeps the
 * device list, a current mode and property-changed notifications. Initialize starts it and
 * ShutdownAllInputDevices stops every device.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

namespace Dranetia.Phoenix.UI.InputDevices
{
    /// <summary>
    /// This interface defines the behaviors expected of a host to the IInputDeviceManager and the devcies it activates.
    /// </summary>
    public interface IInputDeviceManagerHost: Dranetia.Phoenix.PhoenixInputDevices.Interfaces.IInputDeviceManager, IPlaybackModeInput, IPtzModeInput,
        INavigationModeInput, IAssignDataSourceModeInput, IDatePickerModeInput, INotifyPropertyChanged, IDialogEnterModeInput
    {
        IList<IInputDevice> InputDevices { get; set; }

        void Initialize();

        InputDeviceMode CurrentMode { get; }

        /// <summary>
        /// A test log can be set so that the calls the host receives are recorded.
        /// </summary>
        void SetTestLogger(IInputDeviceTestLog testLog);

        void ShutdownAllInputDevices();
    }

    /// <summary>
    /// Records calls as a message plus zero, one or two format arguments.
    /// </summary>
    public interface IInputDeviceTestLog
    {
        void AddCall(string message);
        void AddCallFormat1(string message, object arg0);
        void AddCallFormat2(string message, object arg0, object arg1);
    }
}
