// Stand-in for the video management server's client SDK (Dranetia.Serenity): the events a system pushes to the client.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface IEventManager
    {
        Task<IList<ISerEvent>> GetRetroactiveClientPushWebSocketEvents(int maxEvents, DateTime searchStartTime);
        Task<ISerEvent> GetEventAsync(string eventId);
    }
}
