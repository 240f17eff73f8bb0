// Stand-in for the video management server's client SDK (Dranetia.Serenity): connects to the in-memory system held for the address and port, after checking the user name and password it holds, or the token of a session it opened.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Transport
{
    public class SerClientFactory : ISerClientFactory
    {
        public Task<ISerenityClient> CreateClientAsync(string address, string username, string password, int port, bool useSsl, string workstationId,
            string authToken = null, bool raiseConnectionErrors = true, string memberId = null, string clientName = null, string ssoTicket = null)
        {
            var data = SerServer.Find(address, port);
            if (data == null)
            {
                // No system answers at this address: a transport failure, as a real request would give.
                return Task.FromException<ISerenityClient>(
                    new HttpRequestException($"No connection could be made to {(useSsl ? "https" : "http")}://{address}:{port}/"));
            }

            if (username == null && authToken != null)
            {
                // A session the system opened at a sign-in, resumed with its token.
                SerUser sessionUser;
                lock (data.Sessions)
                {
                    data.Sessions.TryGetValue(authToken, out sessionUser);
                }
                return sessionUser == null
                    ? Task.FromException<ISerenityClient>(new SerenityException(HttpStatusCode.Unauthorized, SerenityCode.Unauthorized, "Invalid token"))
                    : Task.FromResult<ISerenityClient>(new SerenityClient(new InMemorySystem(data, sessionUser, address, useSsl, authToken, workstationId)));
            }

            var user = data.Users.FirstOrDefault(u => u.Matches(username, password));
            if (user == null)
            {
                return Task.FromException<ISerenityClient>(new SerenityException(HttpStatusCode.Unauthorized, SerenityCode.Unauthorized, "Invalid user name or password"));
            }
            if (user.PasswordExpiration <= DateTime.UtcNow)
            {
                // The error carries the account, so its password can be changed without signing in.
                user.System = data;
                return Task.FromException<ISerenityClient>(new SerenityException(new SerError(SerenityCode.SerenityPasswordExpired, "Password expired", user, user.CanChangePassword()),
                    HttpStatusCode.Forbidden));
            }

            SerCoreSupportedVersion.SerenityVersion = Version.TryParse(data.Version, out var version) ? version : null;
            var token = Guid.NewGuid().ToString("N");
            lock (data.Sessions)
            {
                data.Sessions[token] = user;
            }
            return Task.FromResult<ISerenityClient>(new SerenityClient(new InMemorySystem(data, user, address, useSsl, token, workstationId)));
        }
    }
}
