// Stand-in for the video management server's client SDK (Dranetia.Serenity): posts client events to the connected systems.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerEventRepository
    {
        /// <summary>
        /// Each add method has one overload without systemId and one taking it.
        /// </summary>
        Task<bool> AddClientEvent(ISerNewEvent newEvent);
        Task<bool> AddClientEvent(string systemId, ISerNewEvent newEvent);
        Task<bool> AddClientEvent2(ISerNewEvent newEvent);
        Task<bool> AddClientEvent2(string systemId, ISerNewEvent newEvent);
        Task<bool> HasAddClientEventPermission(string systemId);
        /// <summary>
        /// searchStartTime is optional; maxEvents bounds how many events come back.
        /// </summary>
        Task<IList<ISerEvent>> GetRetroactiveWebSocketEvents(int maxEvents, DateTime? searchStartTime = null);
        Task<ISerSituation> GetSituationByType(string systemId, string situationType, string sourceDeviceId = null);
        Task<bool> CanAcknowledgeAll();
        Task AcknowledgeAll();
    }
}
