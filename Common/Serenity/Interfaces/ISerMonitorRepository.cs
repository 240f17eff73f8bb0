// Stand-in for the video management server's client SDK (Dranetia.Serenity): the monitors of every connected system.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Utils;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitorRepository
    {
        IEnumerable<ISerMonitor> Resources { get; }
        ObservableResult<ISerMonitor> Refresh();
        Task<IList<ISerMonitor>> GetAll();
        Task<IList<ISerMonitor>> GetMonitorsAsync(int number);
        Task<ISerMonitor> GetMonitorByIdAsync(string systemId, string monitorId);
        Task<ISerMonitor> GetMonitorByNumberAsync(string systemId, int number);

        /// <summary>
        /// Creates the workstation's monitor on the system; the number must be unused there
        /// (NonUniqueSerPropertyException otherwise).
        /// </summary>
        Task<bool> CreateMonitor(ISerSystemInternal system, string workstationId, int monitorNumber, string name, Dranetia.Serenity.Enums.CellLayout layout);
    }
}
