// Stand-in for the video management server's client SDK (Dranetia.Serenity): a monitor wall of a system.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMonitorWall
    {
        string Id { get; }
        string Name { get; }
        IReadOnlyList<SerMonitorPosition> Positions { get; }
        IReadOnlyList<SerMonitorCellSelection> Selections { get; }
        Task<IList<ISerMonitor>> GetMonitorsAsync();

        /// <summary>
        /// Sets (or, with null indexes, clears) the session user's selected cell; indexes count from 1.
        /// </summary>
        Task<bool> SaveMonitorCellSelectionAsync(int? monitorIndex, int? cellIndex, string inputMode);
    }
}
