// Stand-in for the video management server's client SDK (Dranetia.Serenity): keeps one signed-in client and system per connected site, made through the client factory.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Serenity.Utils
{
    public class SerenityConnectionStore : ISerenityConnectionStore
    {
        /// <summary>
        /// Enabled sets a connection aside without disposing it; a disabled one is left out of
        /// every lookup except Find.
        /// </summary>
        private class Connection
        {
            public SystemModel Site;
            public string WorkstationId;
            public ISerenityClient Client;
            public ISerSystem System;
            public bool Enabled = true;
        }

        private readonly ISerClientFactory _clientFactory;
        private readonly List<Connection> _connections = new List<Connection>();

        public SerenityConnectionStore(ISerClientFactory clientFactory)
        {
            _clientFactory = clientFactory;
        }

        public Task<ISerSystem> AddConnection(SystemModel site, bool raiseConnectionErrors)
        {
            return AddConnection(site, null, raiseConnectionErrors);
        }

        public async Task<ISerSystem> AddConnection(SystemModel site, string workstationId, bool raiseConnectionErrors)
        {
            var connection = new Connection { Site = site, WorkstationId = workstationId };
            // Sign-in runs before the old connection is removed, so a failing sign-in throws and
            // leaves the existing connection in place.
            await Connect(connection, raiseConnectionErrors);

            // Keeps one connection per site by replacing any earlier one.
            RemoveConnection(site);
            lock (_connections)
            {
                _connections.Add(connection);
            }
            return connection.System;
        }

        private async Task Connect(Connection connection, bool raiseConnectionErrors)
        {
            var site = connection.Site;
            // With single sign-on the password is withheld and the ticket sent; otherwise no
            // ticket is sent.
            var client = await _clientFactory.CreateClientAsync(site.Address, site.Username, site.UseSingleSignOn == true ? null : site.Password, site.Port,
                site.UseSsl, connection.WorkstationId, site.AuthToken, raiseConnectionErrors, null, null, site.UseSingleSignOn == true ? site.SSOTicket : null);
            var system = await client.GetSystemAsync(true);
            // The site model takes the ID of the system it reached.
            site.SystemId = system.ID;
            connection.Client = client;
            connection.System = system;
            // Signing in again also re-enables a disabled connection.
            connection.Enabled = true;
        }

        public void RemoveConnection(string systemId)
        {
            Remove(c => c.System?.ID == systemId);
        }

        public void RemoveConnection(SystemModel site)
        {
            // Reference match, or MatchesSite for the same site held in another object.
            Remove(c => c.Site == site || c.Site.MatchesSite(site));
        }

        private void Remove(System.Func<Connection, bool> match)
        {
            List<Connection> removed;
            lock (_connections)
            {
                // Taken out under the lock but disposed outside it, so disposal does not hold up
                // other callers.
                removed = _connections.Where(match).ToList();
                _connections.RemoveAll(c => removed.Contains(c));
            }
            foreach (var connection in removed)
            {
                connection.System?.Dispose();
                connection.Client?.Dispose();
            }
        }

        public void DisableConnection(SystemModel site)
        {
            foreach (var connection in Find(site))
            {
                connection.Enabled = false;
            }
        }

        /// <summary>
        /// Signs in again with the site's credentials; true when the system answers.
        /// </summary>
        public async Task<bool> TryEnableConnection(SystemModel site)
        {
            var connection = Find(site).FirstOrDefault();
            if (connection == null)
            {
                return false;
            }
            try
            {
                // Connection errors are not raised here; any exception reads as false.
                await Connect(connection, false);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public IEnumerable<SystemModel> GetConnectedSites()
        {
            lock (_connections)
            {
                return _connections.Where(c => c.Enabled).Select(c => c.Site).ToList();
            }
        }

        public List<ISerSystem> GetConnectedSystems()
        {
            lock (_connections)
            {
                // A copy taken under the lock, so callers can enumerate while connections change.
                return _connections.Where(c => c.Enabled).Select(c => c.System).ToList();
            }
        }

        public ISerSystem GetSystem(string systemId)
        {
            return GetConnectedSystems().FirstOrDefault(s => s.ID == systemId);
        }

        public ISerSystem GetSystem(SystemModel site)
        {
            // A site whose connection is disabled gives null.
            return Find(site).FirstOrDefault(c => c.Enabled)?.System;
        }

        private List<Connection> Find(SystemModel site)
        {
            lock (_connections)
            {
                return _connections.Where(c => c.Site == site || c.Site.MatchesSite(site)).ToList();
            }
        }
    }
}
