// Stand-in for the video management server's client SDK (Dranetia.Serenity): a recorder (storage) of a system.
using System;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDataStorage
    {
        string ID { get; }
        string Name { get; }
        bool Failover { get; }
        /// <summary>
        /// The kind of recorder; null for an ordinary one.
        /// </summary>
        DataStorageType? DataStorageType { get; }
        Task<ISerDevice> GetDeviceAsync();
        Task<ISerRetention> GetRetentionAsync(string dataSourceId);
        Task<bool> AddClipAsync(string dataSourceId, string sourceDataStorageId, DateTime start, DateTime end);
    }
}
