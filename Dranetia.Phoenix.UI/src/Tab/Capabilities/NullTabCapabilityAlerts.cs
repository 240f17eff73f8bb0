/*
 * Null alerts capability: LoadAlert ignores both arguments and returns an already-completed task,
 * so awaiting callers continue at once.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public class NullTabCapabilityAlerts : NullTabCapability, ITabCapabilityAlerts
    {
        public Task LoadAlert(IAlert alert, SyncPlaybackBarViewModel syncPlaybackBarViewModel)
        {
            return Task.CompletedTask;
        }
    }
}
