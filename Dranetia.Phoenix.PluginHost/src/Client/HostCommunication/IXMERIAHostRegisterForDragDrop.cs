/*
 * Forwards the plugin's drag-and-drop opt-in flag to the host as an EnableDragDropRequest,
 * carrying this client's Headers.
 */
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostRegisterForDragDrop : ClientBase, IOCCHostRegisterForDragDrop
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        
        public IXMERIAHostRegisterForDragDrop(IPluginClientIpc pluginToHostIpc, string id) :base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;
        }

        public void RegisterForDragDrop(bool send)
        {
           // The flag goes through unchanged: true asks the host to enable drag and drop, false to
           // disable it.
           _pluginToHostIpc.ContainerStateService.EnableDragDrop(new EnableDragDropRequest() { IsEnabled = send }, Headers );
        }
    }
}
