// Stand-in for the video management server's client SDK (Dranetia.Serenity): posts client events to one connected system, or to every one when no system is named.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerEventRepository : ISerEventRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;

        public SerEventRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        public Task<bool> AddClientEvent(ISerNewEvent newEvent) => Post(null, s => s.AddClientEvent(newEvent));

        public Task<bool> AddClientEvent(string systemId, ISerNewEvent newEvent) => Post(systemId, s => s.AddClientEvent(newEvent));

        public Task<bool> AddClientEvent2(ISerNewEvent newEvent) => Post(null, s => s.AddClientEvent2(newEvent));

        public Task<bool> AddClientEvent2(string systemId, ISerNewEvent newEvent) => Post(systemId, s => s.AddClientEvent2(newEvent));

        public async Task<bool> HasAddClientEventPermission(string systemId)
        {
            // All systems are asked at once; as in Post, no system asked reads as no permission.
            var results = await Task.WhenAll(Systems(systemId).Select(s => s.HasAddClientEventPermission()));
            return results.Any() && results.All(r => r);
        }

        /// <summary>
        /// The events of every connected system since the given time, newest first, at most maxEvents.
        /// </summary>
        public async Task<IList<ISerEvent>> GetRetroactiveWebSocketEvents(int maxEvents, DateTime? searchStartTime = null)
        {
            var all = new List<ISerEvent>();
            foreach (var system in Systems(null))
            {
                // Each system returns up to maxEvents, so the merge can hold that many per system
                // before the cut; e.g. 3 systems and maxEvents 50 can read 150 and keep the newest
                // 50.
                all.AddRange(await system.GetRetroactiveWebSocketEvents(maxEvents, searchStartTime));
            }
            return all.OrderByDescending(e => e.Time).Take(maxEvents).ToList();
        }

        public async Task<ISerSituation> GetSituationByType(string systemId, string situationType, string sourceDeviceId = null)
        {
            var system = Systems(systemId).FirstOrDefault();
            if (system == null)
            {
                return null;
            }
            var situations = await system.GetSituations(null, situationType);
            // Falls back to the first situation of the type when none comes from that device; null
            // only when the system has none of the type.
            return situations.FirstOrDefault(s => sourceDeviceId == null || s.SourceDeviceId == sourceDeviceId) ?? situations.FirstOrDefault();
        }

        public Task<bool> CanAcknowledgeAll() => HasAddClientEventPermission(null);

        /// <summary>
        /// Acknowledges the events still waiting on every connected system.
        /// </summary>
        public async Task AcknowledgeAll()
        {
            // int.MaxValue so the cut in the merge drops no waiting event.
            foreach (var serEvent in await GetRetroactiveWebSocketEvents(int.MaxValue))
            {
                if (serEvent.Acknowledgeable())
                {
                    await serEvent.AcknowledgeAsync();
                }
            }
        }

        private async Task<bool> Post(string systemId, Func<ISerSystem, Task<bool>> post)
        {
            // With no system named the event goes to every connected system; a named system that
            // is not connected makes the result false.
            var results = await Task.WhenAll(Systems(systemId).Select(post));
            // An empty result means no system was asked, which counts as failure; otherwise every
            // system must succeed.
            return results.Any() && results.All(r => r);
        }

        private IEnumerable<ISerSystem> Systems(string systemId)
        {
            return _connectionStore.GetConnectedSystems().Where(s => systemId == null || s.ID == systemId);
        }
    }
}
