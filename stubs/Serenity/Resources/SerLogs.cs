// Stand-in for the video management server's client SDK (Dranetia.Serenity): a device's support logs; the in-memory system collects none.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerLogs : ISerLogs
    {
        public IList<ISerLog> Logs { get; } = new List<ISerLog>();

        public Task<ISerLog> RequestAddLogAsync() => Task.FromResult<ISerLog>(null);
    }
}
