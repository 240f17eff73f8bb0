/*
 * Argument-free actions for the data source assignment mode.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    public interface IAssignDataSourceModeInput
    {
        void AssignDataSource();
        void JumpToTime();
        void CloseCellCallUpDialog();
        void Backspace();
        void GoToPreset();
        void MonitorSelect();
        void CellSelect();
    }
}
