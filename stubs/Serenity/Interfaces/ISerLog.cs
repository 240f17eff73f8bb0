// Stand-in for the video management server's client SDK (Dranetia.Serenity): a log bundle collected on a device.
using System;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLog
    {
        string Id { get; }
        DateTime Initiated { get; }
        DateTime Completed { get; }
        Task Refresh();
        Task<bool> GetLogData(string fileName, IProgress<double> progress);
    }
}
