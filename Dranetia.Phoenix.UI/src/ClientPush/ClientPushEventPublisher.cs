/*
 * Builds client push events and adds them to the security manager's event repository, optionally
 * for a given system. Each event is stamped with this workstation's id, the user's name, a request
 * id and local time. Publish reports only whether the repository accepted the event.
 * PublishWithAckWait first registers the request id with the shared LaunchReplyWaiter. If sending
 * then fails, it hands the waiter a Failed reply itself so the status acceptor still gets an
 * outcome. Repository exceptions are logged and reported as false rather than thrown.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Salvo;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ClientPush
{
    public class ClientPushEventPublisher : IClientPushEventPublisher
    {
        private readonly ISecurityManager _securityManager;
        private readonly ILoginManager _loginManager;
        private readonly LaunchReplyWaiter _launchReplyWaiter;

        public ClientPushEventPublisher(ISecurityManager securityManager, ILoginManager loginManager,
            LaunchReplyWaiter launchReplyWaiter)
        {
            _securityManager = securityManager;
            _loginManager = loginManager;
            _launchReplyWaiter = launchReplyWaiter;
        }

        public async Task<bool> PublishWithAckWait(object payloadData, DataType payloadType, Guid requestId,
            IHandlesLaunchReplyStatus statusAcceptor, string systemId = null)
        {
            // The wait starts before the event goes out, so a reply to requestId can be matched as
            // soon as it arrives. It is started here but not awaited.
            _launchReplyWaiter.WaitForReplies(requestId, statusAcceptor).RunAsync();
            Log.Debug($"Waiting for client ack of request {requestId}.");
            var evt = CreateEvent(payloadData, payloadType, requestId);
            var result = await PublishCore(evt, systemId);

            Log.Debug($"Sent ClientPushEvent {requestId}");

            // There was a failure
            if (!result)
            {
                // Sending failed, so no client reply will come. A Failed reply with the same
                // request id goes to the waiter, so this request reaches an outcome through the
                // waiter's normal reply method.
                ISerLaunchReply launchReply = new SerLaunchReply();
                launchReply.Status = LaunchReplyStatus.Failed;
                launchReply.Destination = null;
                launchReply.RequestId = requestId.ToString();

                _launchReplyWaiter.ReceivedReply(requestId, launchReply);

                Log.Debug("Failed to add event to system.");

                return false;
            }

            return true;
        }

        public Task<bool> Publish(object payloadData, DataType payloadType, string systemId = null)
        {
            // No reply is tracked, so a fresh request id is generated just to stamp the event.
            var evt = CreateEvent(payloadData, payloadType, Guid.NewGuid());

            return PublishCore(evt, systemId);
        }

        private async Task<bool> PublishCore(ISerNewEvent evt, string systemId = null)
        {
            bool result = false;

            try
            {
                // A null or empty systemId selects the repository overload that takes no system
                // target.
                if (!string.IsNullOrEmpty(systemId))
                {
                    result = await _securityManager.Repository.Events.AddClientEvent(systemId, evt);
                }
                else
                {
                    result = await _securityManager.Repository.Events.AddClientEvent(evt);
                }
            }
            catch (Exception e)
            {
                // Any exception leaves result false, so callers see a failed publish instead of an
                // exception.
                Log.DebugException(e);
            }

            return result;
        }

        private SerNewClientPushEvent CreateEvent(object payloadData, DataType payloadType, Guid requestId)
        {
            // This is null when SerUser is null, and the event then carries a null user name.
            var userName = _securityManager.SerUser?.Name;
            var evt = new SerNewClientPushEvent(payloadData,
                payloadType, _loginManager.GetWorkstationId(),
                userName, requestId, DateTime.Now);

            return evt;
        }
    }
}
