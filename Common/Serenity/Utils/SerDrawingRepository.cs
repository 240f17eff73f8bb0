// Stand-in for the video management server's client SDK (Dranetia.Serenity): the maps of every connected system, asked of each system.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerDrawingRepository : ISerDrawingRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;

        public SerDrawingRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        public async Task<IList<ISerDrawing>> GetDrawingsAsync()
        {
            var all = new List<ISerDrawing>();
            foreach (var system in _connectionStore.GetConnectedSystems())
            {
                all.AddRange(await system.GetDrawingsAsync());
            }
            return all;
        }

        /// <summary>
        /// The maps of the given system on which the resource is placed.
        /// </summary>
        public async Task<IList<ISerDrawing>> GetDrawingsWithResource(string resourceId, string systemId)
        {
            var system = _connectionStore.GetSystem(systemId);
            if (system == null)
            {
                return new List<ISerDrawing>();
            }
            return await system.GetDrawingsAsync(null, new Dictionary<string, string> { { "resource_id", resourceId } });
        }
    }
}
