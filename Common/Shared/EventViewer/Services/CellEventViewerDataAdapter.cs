using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.Shared.EventViewer.Services
{
    /// <summary>
    /// The event viewer of a video cell: its system is the one the user is logged in to.
    /// </summary>
    public class CellEventViewerDataAdapter : EventViewerDataAdapter
    {
        private readonly ISecurityManager _securityManager;

        public CellEventViewerDataAdapter(ISecurityManager securityManager, ILogger logger)
            : base(logger)
        {
            _securityManager = securityManager;
        }

        public override Task<IList<ConnectedSystemModel>> GetConnectedSystems()
        {
            var systems = new List<ConnectedSystemModel>();
            // When no system is logged in, the list is empty.
            var system = _securityManager?.SerSystem;
            if (system != null)
            {
                systems.Add(new ConnectedSystemModel
                {
                    Id = system.ID,
                    Name = system.Name,
                    AuthToken = system.SerAuthToken,
                    BaseURI = $"{(system.SerBaseSSL ? "https" : "http")}://{system.SerBaseURI}:{system.SerBasePort}"
                });
            }

            return Task.FromResult<IList<ConnectedSystemModel>>(systems);
        }
    }
}
