// Stand-in for the video management server's client SDK (Dranetia.Serenity): a signed-in connection to an in-memory system.
using System.Threading.Tasks;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Transport
{
    public class SerenityClient : ISerenityClient
    {
        private readonly InMemorySystem _system;

        internal SerenityClient(InMemorySystem system)
        {
            _system = system;
        }

        public Task<ISerSystem> GetSystemAsync(bool refresh = false)
        {
            return Task.FromResult<ISerSystem>(_system);
        }

        public ISerSystem CachedSystem => _system;

        public void Dispose()
        {
        }
    }
}
