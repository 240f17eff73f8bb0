using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Interfaces.Monitor
{
    /// <summary>
    /// The monitors (video walls) of the connected systems, found by number; cell indexes are
    /// 1-based.
    /// </summary>
    public interface IRemoteMonitorService
    {
        Task<bool> Exists(int monitorNumber);

        Task<bool> Exists(int monitorNumber, int cellIndex);

        Task<bool> PushDatasourceToMonitor(int monitorNumber, int cellIndex, string dataSourceId, int? speed, DateTime? startTime = null);

        Task<bool> UpdateCellPtzProperties(int monitorNumber, int cellIndex, int? x, int? y, int? z, double? cropWidth, double? cropHeight);

        Task<bool> UserCanEditMonitor(int monitorNumber);
    }
}
