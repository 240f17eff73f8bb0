/*
 * Wraps the raw IHost by looking up three optional host services once in the constructor and
 * forwarding calls to them. Any service the host does not provide stays null, and members then
 * degrade: token and URI are null, the system list is empty, and stream calls do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.EventViewer.Services.Host
{
    internal class PluginHost : IPluginHost
    {
        private readonly IHost _host;
        private readonly IOCCHost1 _host1;
        private readonly IOCCHostSerenity _hostSerenity;
        private readonly IOCCHostRegisterForDragDrop _hostDragDrop;

        public PluginHost(IHost host) : base()
        {
            _host = host;
            _host1 = ServiceProviderUtil.GetService<IOCCHost1>(_host);
            _hostSerenity = ServiceProviderUtil.GetService<IOCCHostSerenity>(_host);
            _hostDragDrop = ServiceProviderUtil.GetService<IOCCHostRegisterForDragDrop>(_host);
            // Drag-and-drop registration happens at construction, and only when the host offers
            // that service.
            _hostDragDrop?.RegisterForDragDrop(true);
        }

        public string AuthToken => _hostSerenity?.GetAuthToken();

        public string BaseUri => _hostSerenity?.GetBaseURI();

        public async Task<IList<SystemInfo>> GetConnectedSystems()
        {
            if (_hostSerenity == null)
                return new List<SystemInfo>();

            // The host call runs on a thread-pool thread and its result is copied into a new list.
            return (await Task.Run(() => _hostSerenity.GetConnectedSystems())).ToList();
        }

        public void InitiateStreams(List<string> cameraList)
        {
            _host1?.InitiateStreams(cameraList);
        }
        public void RequestClose()
        {
            _host?.RequestClose();
        }
    }
}
