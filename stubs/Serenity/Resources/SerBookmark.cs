// Stand-in for the video management server's client SDK (Dranetia.Serenity): a bookmark held by an in-memory system; deleting removes it.
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerBookmark : ISerBookmark
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Time { get; set; }
        public string GroupID { get; set; }
        public string DataSourceID { get; set; }
        public string OwnerUpn { get; set; }
        public bool IsPrivate { get; set; }
        public SerBookmarkLock LockState { get; set; }

        [JsonIgnore]
        internal SerSystemData System { get; set; }

        public bool CanEdit => true;
        public bool CanDelete => true;
        /// <summary>
        /// The bookmark's recording lock; an unlocked bookmark has a disabled one over its own time, which the
        /// client enables and saves to lock it.
        /// </summary>
        public ISerBookmarkLock Lock
        {
            get
            {
                LockState = LockState ?? new SerBookmarkLock { Enabled = false, StartTime = Time, EndTime = Time };
                LockState.Bookmark = this;
                return LockState;
            }
        }

        public Task<ISerDataSource> GetDataSourceAsync()
        {
            var record = System?.DataSources.FirstOrDefault(d => d.ID == DataSourceID);
            return Task.FromResult<ISerDataSource>(record == null ? null : new InMemoryDataSource(record, System));
        }

        public Task<SerenityResponse> SaveAsync()
        {
            var held = System != null && System.Bookmarks.Contains(this);
            return Task.FromResult(new SerenityResponse(held, held ? null : "Unknown bookmark", this));
        }

        public Task<bool> DeleteAsync()
        {
            if (System == null)
            {
                return Task.FromResult(false);
            }
            lock (System.Bookmarks)
            {
                return Task.FromResult(System.Bookmarks.RemoveAll(b => b.Id == Id) > 0);
            }
        }
    }
}
