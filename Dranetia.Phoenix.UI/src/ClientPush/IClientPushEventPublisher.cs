/*
 * Publishes client push events with a payload and data type, optionally to a named system.
 */
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.ClientPush
{
    public interface IClientPushEventPublisher
    {
        /// <summary>
        /// Returns a bool when done. This variant also takes a request ID and an object that
        /// receives the launch reply status.
        /// </summary>
        Task<bool> PublishWithAckWait(
                    object payloadData,
                    DataType payloadType,
                    Guid requestId,
                    IHandlesLaunchReplyStatus statusAcceptor,
                    string systemId = null);
        Task<bool> Publish(
            object payloadData,
            DataType payloadType,
            string systemId = null);
    }
}
