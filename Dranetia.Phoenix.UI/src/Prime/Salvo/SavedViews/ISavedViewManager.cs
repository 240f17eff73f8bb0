/*
 * Extends the client push manager with launching saved views. LaunchViews takes tabs, workspaces
 * and destinations, a forceAcceptance flag and an IHandlesLaunchReplyStatus to receive reply
 * statuses, and returns a map from string keys to Guids. HandleClientPushAckEvent returns whether
 * it handled the given event, and a settable flag holds the launch permission.
 */
using Dranetia.Phoenix.UI.ClientPush;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViews
{
	public interface ISavedViewManager : IClientPushManager
	{
		Task<Dictionary<string, System.Guid>> LaunchViews(IList<ISerTab> tabs, IList<ISerWorkspace> workspaces, IList<ISerDestination> destinations, bool forceAcceptance, IHandlesLaunchReplyStatus statusAcceptor);

        bool HandleClientPushAckEvent(ISerEvent evnt);

        bool HasLaunchRemoteViewsPermissions { get; set; }
    }
}
