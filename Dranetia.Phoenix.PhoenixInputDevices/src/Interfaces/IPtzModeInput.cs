/*
 * Camera control actions. HandleData receives axis values already scaled by the caller, which
 * SpacemouseInputDevice sends in the range -1000 to 1000; focus and iris each pair their actions
 * with a stop method.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IPtzModeInput
    {
        void HandleData(int x, int y, int z, int u);
        void ZoomInContinuous();
        void ZoomOutContinuous();

        void PanLeftContinuous();
        void PanRightContinuous();

        void TiltUpContinuous();
        void TiltDownContinuous();

        void StopContinuousPtz();

        void DecreaseFocus();
        void IncreaseFocus();
        void StopFocus();

        void OpenIris();
        void CloseIris();
        void StopIris();

        void PtzHome();
    }
}
