// Stand-in for the video management server's client SDK (Dranetia.Serenity): a system with the members the SDK keeps for itself.
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity
{
    public interface ISerSystemInternal : ISerSystem
    {
        /// <summary>
        /// Adds a monitor of the device; throws NonUniqueSerPropertyException when the system has a monitor of that
        /// number already.
        /// </summary>
        Task<bool> AddMonitorAsync(string deviceId, int number, string name, CellLayout layout);

        /// <summary>
        /// The exports in the system's trash.
        /// </summary>
        System.Collections.Generic.IList<ISerExport> GetTrashedExports();
    }
}
