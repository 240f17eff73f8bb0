using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Prime.Salvo;
using Dranetia.Phoenix.UI.Prime.Salvo.SavedViewLauncher;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// Waiting for the workstations' replies to a launched saved view.
    /// </summary>
    public class SavedViewLaunchTests
    {
        /// <summary>
        /// Records every status the waiter reports, in order of arrival, for the test to inspect.
        /// </summary>
        private class StatusRecorder : IHandlesLaunchReplyStatus
        {
            public readonly List<(Guid Id, LaunchReplyStatus Status, string DeviceId, string MonitorId)> Replies =
                new List<(Guid, LaunchReplyStatus, string, string)>();

            public void HandleReplyStatus(Guid replyId, LaunchReplyStatus status, string deviceId, string monitorId)
            {
                lock (Replies)
                {
                    Replies.Add((replyId, status, deviceId, monitorId));
                }
            }
        }

        [Fact]
        public void ReplyToAWaitingLaunchReachesItsStatusHandler()
        {
            var waiter = new LaunchReplyWaiter();
            var recorder = new StatusRecorder();
            var requestId = Guid.NewGuid();
            // The wait runs its full timeout; the reply arrives while it runs.
            Task waiting = waiter.WaitForReplies(requestId, recorder);

            // The acknowledgement the accepting workstation posts, as SavedViewManager sends it.
            var sent = new SerNewClientPushAckEvent(new SerLaunchReply
            {
                RequestId = requestId.ToString(),
                Status = LaunchReplyStatus.ACCEPTED,
                Destination = new SerDestination { DestinationUuid = "ws-7", MonitorId = "mon-2" }
            }, "ws-7", "admin", requestId, DateTime.Now, "client-1");
            // The reply takes the same path a posted one does: the event's "data" property is
            // parsed back into a SerLaunchReply.
            waiter.ReceivedReply(requestId, SerLaunchReply.ParseData(sent.Properties["data"]?.ToString()));

            var reply = Assert.Single(recorder.Replies);
            // The device and monitor ids come from the reply's Destination. One reply does not end
            // the wait, so the wait is still running.
            Assert.Equal((requestId, LaunchReplyStatus.Accepted, "ws-7", "mon-2"), reply);
            Assert.False(waiting.IsCompleted);
        }

        [Fact]
        public void ReplyToALaunchNobodyWaitsForIsDropped()
        {
            var waiter = new LaunchReplyWaiter();
            var recorder = new StatusRecorder();
            // The wait is for one id, but the reply carries another, so the handler must never see
            // it.
            waiter.WaitForReplies(Guid.NewGuid(), recorder);

            waiter.ReceivedReply(Guid.NewGuid(), new SerLaunchReply { Status = LaunchReplyStatus.Accepted });

            Assert.Empty(recorder.Replies);
        }
    }
}
