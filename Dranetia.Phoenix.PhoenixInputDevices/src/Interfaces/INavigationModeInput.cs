/*
 * Directional navigation actions, with NavigateStop as the single stop for every direction.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface INavigationModeInput
    {
        void NavigateLeft();
        void NavigateRight();
        void NavigateUp();
        void NavigateDown();
        void NavigateStop();
    }
}
