/*
 * Receives a launch reply status for a reply id, with the device and monitor ids it names.
 */
using Dranetia.Serenity.Interfaces.Custom;
using System;

namespace Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher
{
    public interface IHandlesLaunchReplyStatus
    {
        void HandleReplyStatus(Guid replyId, LaunchReplyStatus status, string deviceId, string monitorId);
    }
}
