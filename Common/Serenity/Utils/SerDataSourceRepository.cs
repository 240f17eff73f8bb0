// Stand-in for the video management server's client SDK (Dranetia.Serenity): the data sources of every connected system, read from each system and kept until refreshed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerDataSourceRepository : ISerDataSourceRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;
        private volatile IList<ISerDataSource> _resources = new List<ISerDataSource>();

        public SerDataSourceRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        public IEnumerable<ISerDataSource> Resources => _resources;

        public async Task<ISerDataSource> GetDataSourceAsync(string id, bool forceRefresh = false)
        {
            var known = forceRefresh ? null : _resources.FirstOrDefault(d => d.ID == id);
            if (known != null)
            {
                return known;
            }
            foreach (var system in _connectionStore.GetConnectedSystems())
            {
                var dataSource = await system.GetDataSourceAsync(id);
                if (dataSource != null)
                {
                    return dataSource;
                }
            }
            return null;
        }

        public async Task<ISerDataSource> GetDataSourceAsync(string id, string systemId, bool forceRefresh = false)
        {
            var system = _connectionStore.GetSystem(systemId);
            return system == null ? await GetDataSourceAsync(id, forceRefresh) : await system.GetDataSourceAsync(id);
        }

        public async Task<ISerDataSource> GetDataSourceByIpAsync(string ip, bool forceRefresh = false)
        {
            var all = forceRefresh || !_resources.Any() ? await Load() : _resources;
            return all.FirstOrDefault(d => string.Equals(d.IP, ip, StringComparison.OrdinalIgnoreCase));
        }

        public ObservableResult<ISerDataSource> GetAllDataSourcesAsync() => new ObservableResult<ISerDataSource>(Load());

        /// <summary>
        /// The data sources linked by any of the given tags.
        /// </summary>
        public async Task<IList<ISerDataSource>> GetDataSourcesByTagAsync(IList<string> tagIds, bool forceRefresh = false)
        {
            var result = new List<ISerDataSource>();
            foreach (var dataSource in await Load())
            {
                var tags = await dataSource.GetTags();
                if (tags.Any(t => tagIds.Contains(t.ID)))
                {
                    result.Add(dataSource);
                }
            }
            return result;
        }

        public ObservableResult<ISerDataSource> Refresh(CancellationToken token = default)
        {
            return new ObservableResult<ISerDataSource>(Load());
        }

        /// <summary>
        /// The numbered source after the given number, wrapping round, then skip more.
        /// </summary>
        public ISerDataSource FindNextDataSource(int number, int skip)
        {
            var numbered = Numbered();
            if (numbered.Count == 0)
            {
                return null;
            }
            var index = numbered.FindIndex(d => d.Number > number);
            index = index < 0 ? 0 : index;
            return numbered[(index + Math.Max(skip, 0)) % numbered.Count];
        }

        /// <summary>
        /// The numbered source before the given number, wrapping round, then skip more.
        /// </summary>
        public ISerDataSource FindPreviousDataSource(int number, int skip)
        {
            var numbered = Numbered();
            if (numbered.Count == 0)
            {
                return null;
            }
            var index = numbered.FindLastIndex(d => d.Number < number);
            index = index < 0 ? numbered.Count - 1 : index;
            var steps = Math.Max(skip, 0) % numbered.Count;
            return numbered[(index - steps + numbered.Count) % numbered.Count];
        }

        private List<ISerDataSource> Numbered()
        {
            return _resources.Where(d => d.Number.HasValue).OrderBy(d => d.Number.Value).ToList();
        }

        private async Task<IList<ISerDataSource>> Load()
        {
            var all = new List<ISerDataSource>();
            foreach (var system in _connectionStore.GetConnectedSystems())
            {
                all.AddRange(await system.GetAllDataSourcesAsync());
            }
            _resources = all;
            return all;
        }

        internal void Clear() => _resources = new List<ISerDataSource>();
    }
}
