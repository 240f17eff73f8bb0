using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.Tests
{
    /// <summary>
    /// A session signed in to the system of the stand-in's data file (127.0.0.1:443) the way login leaves it.
    /// </summary>
    public static class StandInSession
    {
        public static async Task<SecurityManager> SignIn(string user = "admin", string password = "admin123", string workstationId = null)
        {
            var session = new SecurityManager(new SerRepository(new SerenityConnectionStore(new SerClientFactory())));
            session.SerSystem = await session.Repository.ConnectionStore.AddConnection(
                new SystemModel { Address = "127.0.0.1", Port = 443, UseSsl = true, Username = user, Password = password }, workstationId, false);
            return session;
        }
    }
}
