/*
 * Date picker actions; SpacemouseInputDevice calls DatePickerEnter when the ActivatePtz button is
 * pressed in date picker mode.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IDatePickerModeInput
    {
        void DatePickerEnter();
        void DatePickerLeft();
        void DatePickerRight();
        void DatePickerUp();
        void DatePickerDown();
        void DatePickerStop();
        void DatePickerJumpRight();
        void DatePickerJumpLeft();
    }
}
