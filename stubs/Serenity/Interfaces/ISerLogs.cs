// Stand-in for the video management server's client SDK (Dranetia.Serenity): the support logs of a device.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLogs
    {
        IList<ISerLog> Logs { get; }

        /// <summary>
        /// Asks the device to collect a new log; the log being made, or null when the device makes none.
        /// </summary>
        Task<ISerLog> RequestAddLogAsync();
    }
}
