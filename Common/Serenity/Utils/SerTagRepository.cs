// Stand-in for the video management server's client SDK (Dranetia.Serenity): the tags of every connected system, read from each system and kept until refreshed.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerTagRepository : ISerTagRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;
        private readonly ConcurrentDictionary<string, IList<ISerTag>> _tagsBySystem = new ConcurrentDictionary<string, IList<ISerTag>>();

        public SerTagRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        public Task<IList<ISerTag>> GetAll(IList<string> systemIds = null) => Load(systemIds, false);

        public Task<IList<ISerTag>> Refresh(IList<string> systemIds = null) => Load(systemIds, true);

        public Task<IList<ISerTag>> Refresh(CancellationToken token) => Load(null, true);

        public void Clear() => _tagsBySystem.Clear();

        /// <summary>
        /// The tags of the systems whose fields equal the query's values (only "name" is queried, case ignored).
        /// </summary>
        public async Task<IList<ISerTag>> GetAsync(IDictionary<string, string> queryParams, IList<string> systemIds = null)
        {
            var tags = await Load(systemIds, false);
            if (queryParams != null && queryParams.TryGetValue("name", out var name))
            {
                return tags.Where(t => string.Equals(t.Name, name, System.StringComparison.OrdinalIgnoreCase)).ToList();
            }
            return tags;
        }

        /// <summary>
        /// Adds a tag to the system, linked to the data sources: a global tag belongs to no user, else to the signed-in one.
        /// </summary>
        public async Task AddTag(string name, bool isGlobal, IList<ISerDataSource> dataSources, string systemId)
        {
            var system = _connectionStore.GetConnectedSystems().FirstOrDefault(s => s.ID == systemId) as InMemory.InMemorySystem;
            if (system == null)
            {
                return;
            }
            var tag = system.NewTag(name, false);
            if (isGlobal && tag is Resources.SerTag serTag)
            {
                serTag.OwnerUPN = null;
            }
            var response = await tag.SaveAsync();
            if (response.IsSuccess && dataSources != null)
            {
                await tag.AddLinkedDataSources(dataSources);
            }
            _tagsBySystem.TryRemove(systemId, out _);
        }

        private async Task<IList<ISerTag>> Load(IList<string> systemIds, bool refresh)
        {
            var result = new List<ISerTag>();
            foreach (var system in _connectionStore.GetConnectedSystems().Where(s => systemIds == null || systemIds.Contains(s.ID)))
            {
                if (refresh || !_tagsBySystem.TryGetValue(system.ID, out var tags))
                {
                    tags = (await system.GetAllFolderTags()).Concat(await system.GetAllNonFolderTags()).ToList();
                    _tagsBySystem[system.ID] = tags;
                }
                result.AddRange(tags);
            }
            return result;
        }
    }
}
