/*
 * Abstract base for handlers of client push events. It holds the publisher, workspace manager and
 * security manager for subclasses. Each subclass implements HandleClientPushEvent to act on one
 * incoming event and report success.
 */
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ClientPush
{
    public abstract class ClientPushManager : SeManagerBase
    {
        protected ClientPushManager(IClientPushEventPublisher eventPublisher, IWorkspaceManager workspaceManager,
            ISecurityManager securityManager) : base(securityManager)
        {
            EventPublisher = eventPublisher;
            WorkspaceManager = workspaceManager;
            SecurityManager = securityManager;
        }
        protected IClientPushEventPublisher EventPublisher { get; }

        protected IWorkspaceManager WorkspaceManager { get; }

        protected ISecurityManager SecurityManager { get; }

        public abstract Task<bool> HandleClientPushEvent(ISerEvent evnt);
    }
}
