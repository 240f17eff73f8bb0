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
