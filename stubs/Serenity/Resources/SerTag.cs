// Stand-in for the video management server's client SDK (Dranetia.Serenity): a tag held by an in-memory system; saving adds it to the system, deleting removes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerTag : ISerTag
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string ParentId { get; set; }
        public bool Folder { get; set; }
        public string OwnerUPN { get; set; }
        public List<string> DataSourceIds { get; set; } = new List<string>();

        [JsonIgnore]
        internal SerSystemData System { get; set; }

        /// <summary>
        /// The user whose session listed the tag last.
        /// </summary>
        [JsonIgnore]
        internal SerUser SessionUser { get; set; }

        public string SystemId => System?.Id;

        public ISerUserInfo Owner
        {
            get
            {
                var owner = System?.Users.FirstOrDefault(u => u.IsSameAs(OwnerUPN));
                return owner == null ? null : new SerUserInfo(owner, System.Id);
            }
        }

        public ISerSite Site => System == null ? null : new SerSite(System.Id, System.Name, SessionUser?.Name);

        public Lazy<IList<SerResourceRef>> ResourceRefs =>
            new Lazy<IList<SerResourceRef>>(() => DataSourceIds.Select(id => new SerResourceRef { Type = "DataSource", Id = id }).ToList());
        public bool CanDelete => true;
        public bool CanLink => true;
        public bool CanUnlink => true;

        public Task<SerenityResponse> SaveAsync()
        {
            if (System == null || string.IsNullOrWhiteSpace(Name))
            {
                return Task.FromResult(new SerenityResponse(false, "A tag needs a system and a name", this));
            }
            lock (System.Tags)
            {
                if (string.IsNullOrEmpty(ID))
                {
                    ID = Guid.NewGuid().ToString();
                }
                if (!System.Tags.Contains(this))
                {
                    System.Tags.Add(this);
                }
            }
            return Task.FromResult(new SerenityResponse(true, null, this));
        }

        public Task<bool> DeleteAsync()
        {
            if (System == null)
            {
                return Task.FromResult(false);
            }
            lock (System.Tags)
            {
                return Task.FromResult(System.Tags.RemoveAll(t => t.ID == ID) > 0);
            }
        }

        public Task<bool> AddLinkedDataSources(IList<ISerDataSource> dataSources)
        {
            DataSourceIds = DataSourceIds.Union(dataSources.Select(d => d.ID)).ToList();
            return Task.FromResult(true);
        }

        public Task<bool> RemoveLinkedDataSources(IList<ISerDataSource> dataSources)
        {
            var ids = dataSources.Select(d => d.ID).ToList();
            return Task.FromResult(DataSourceIds.RemoveAll(ids.Contains) > 0);
        }

        public Task<int> GetLinkedResourcesCountAsync()
        {
            return Task.FromResult(DataSourceIds.Count);
        }
    }
}
