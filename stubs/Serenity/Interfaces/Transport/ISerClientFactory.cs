// Stand-in for the video management server's client SDK (Dranetia.Serenity): creates a client connected to a system.
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces.Transport
{
    public interface ISerClientFactory
    {
        Task<ISerenityClient> CreateClientAsync(string address, string username, string password, int port, bool useSsl, string workstationId,
            string authToken = null, bool raiseConnectionErrors = true, string memberId = null, string clientName = null, string ssoTicket = null);
    }
}
