/*
 * Single confirm action, invoked by SpacemouseInputDevice on the ActivatePtz button.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IDialogEnterModeInput
    {
        void DialogEnter();
    }
}
