using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// Moves and reports the selected cell of a monitor wall view. The Navigate methods return
    /// false when there is no cell that way on the wall.
    /// </summary>
    public interface IMonitorWallCellNavigator
    {
        void GetSelectedCell(out MonitorModel monitor, out MonitorCellModel cell);

        MonitorModel GetSelectedMonitor();

        void SelectCell(MonitorModel monitor, MonitorCellModel cell);

        void SetMaximizedCell(MonitorModel monitor, MonitorCellModel cell);

        bool NavigateLeft();

        bool NavigateRight();

        bool NavigateUp();

        bool NavigateDown();
    }
}
