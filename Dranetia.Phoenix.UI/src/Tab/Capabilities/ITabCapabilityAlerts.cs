/*
 * Tab capability that loads an alert asynchronously, given the sync playback bar view model to
 * use.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public interface ITabCapabilityAlerts : ITabCapability
    {
        Task LoadAlert(IAlert alert, SyncPlaybackBarViewModel syncPlaybackBarViewModel);
    }
}
