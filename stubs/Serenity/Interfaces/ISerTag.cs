// Stand-in for the video management server's client SDK (Dranetia.Serenity): a tag (or folder tag) of a system.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Resources;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerTag
    {
        string ID { get; }
        string Name { get; set; }
        string ParentId { get; set; }
        string SystemId { get; }
        bool Folder { get; }
        string OwnerUPN { get; }
        ISerUserInfo Owner { get; }
        ISerSite Site { get; }
        Lazy<IList<SerResourceRef>> ResourceRefs { get; }
        bool CanDelete { get; }
        bool CanLink { get; }
        bool CanUnlink { get; }
        Task<SerenityResponse> SaveAsync();
        Task<bool> DeleteAsync();
        Task<bool> AddLinkedDataSources(IList<ISerDataSource> dataSources);
        Task<bool> RemoveLinkedDataSources(IList<ISerDataSource> dataSources);
        Task<int> GetLinkedResourcesCountAsync();
    }
}
