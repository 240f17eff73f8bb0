using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.Common.Components.MonitorWallDesignerControl
{
    /// <summary>
    /// What a monitor wall view asks of its data context when the user picks a cell: the selection
    /// is requested, and shown once the system confirms it (IMonitorWallCellNavigator.SelectCell).
    /// </summary>
    public interface IMonitorWallCellSelector
    {
        void RequestSelect(MonitorModel monitor, MonitorCellModel cell);

        void RequestMaximize(MonitorModel monitor, MonitorCellModel cell);
    }
}
