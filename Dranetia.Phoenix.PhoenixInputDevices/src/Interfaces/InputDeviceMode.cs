/*
 * Modes an input device can be switched into. The second group are aliases sharing their
 * counterparts' values, so PtzMode equals PTZ and switching between a name and its alias is no
 * change.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public enum InputDeviceMode
    {
        PTZ,
        PLAYBACK,
        NAVIGATION,
        CALL_UP,
        CALL_UP_CELL_ON,
        DIGITAL_PTZ,
        DATE_PICKER,
        DIALOG_ENTER,
        PTZ_NOT_RECONCILED,
        // The client's names for the same modes.
        PtzMode = PTZ,
        PlaybackMode = PLAYBACK,
        NavigationMode = NAVIGATION,
        CellCallUpMode = CALL_UP,
        CellCallUpPlusCell = CALL_UP_CELL_ON,
        DigitalPtzMode = DIGITAL_PTZ,
        DatePickerMode = DATE_PICKER,
        DialogEnterMode = DIALOG_ENTER
    }
}
