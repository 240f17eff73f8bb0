using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.MonitorWalls;

namespace Dranetia.Phoenix.UI.Monitors
{
    /// <summary>
    /// The systems' monitor walls: what the monitor wall tab reads and pushes, and the server's change
    /// notices that the event manager hands on.
    /// </summary>
    public interface IMonitorWallManager
    {
        Task<IList<MonitorWallModel>> GetMonitorWalls();

        Task<MonitorWallModel> GetMonitorWall(string monitorWallId);

        Task PushMonitorCellSelectionUpdate(string systemId, string monitorWallId, int? monitorIndex, int? cellIndex, MonitorCellInputMode inputMode);

        Task<string> GetPreviousNextDataSourceId(string systemId, string monitorWallId, string monitorId, int cellIndex, bool previous);

        Task<bool> PushDataSource(string systemId, string monitorWallId, string monitorId, int cellIndex, string dataSourceId, DateTime? time);

        Task ToggleFullscreenAsync(MonitorModel monitor, int? overwriteIndex);

        Task UpdateLayoutAsync(MonitorModel monitor, LayoutType layoutType);

        /// <summary>
        /// This is synchronous, unlike the layout and fullscreen calls above, so it returns only
        /// after the monitor's cell layouts are filled.
        /// </summary>
        void PopulateCellLayouts(MonitorModel monitor);

        /// <summary>
        /// The On... members return void, so a caller passing on a server notice cannot await or
        /// observe its completion.
        /// </summary>
        void OnMonitorWallRemoved(string systemId, string monitorWallId);

        void OnMonitorWallUpdated(MonitorWallModifiedModel modifiedInfo);

        void OnMonitorWallSelectionsUpdated(MonitorWallSelectionsModifiedModel modifiedInfo);

        void OnMonitorUpdated(MonitorModifiedModel monitorModified);

        void OnMonitorCellUpdated(MonitorCellModifiedModel monitorCellModifiedModel);
    }
}
