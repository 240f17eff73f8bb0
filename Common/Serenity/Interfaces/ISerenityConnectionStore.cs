// Stand-in for the video management server's client SDK (Dranetia.Serenity): the systems the client is connected to (kept in Common because it holds Phoenix's SystemModel).
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerenityConnectionStore
    {
        Task<ISerSystem> AddConnection(SystemModel site, bool raiseConnectionErrors);
        Task<ISerSystem> AddConnection(SystemModel site, string workstationId, bool raiseConnectionErrors);
        void RemoveConnection(string systemId);
        void RemoveConnection(SystemModel site);
        void DisableConnection(SystemModel site);
        Task<bool> TryEnableConnection(SystemModel site);
        IEnumerable<SystemModel> GetConnectedSites();
        List<ISerSystem> GetConnectedSystems();
        ISerSystem GetSystem(string systemId);
        ISerSystem GetSystem(SystemModel site);
    }
}
