/*
 * Tracks outstanding launch requests by request id and forwards their replies to a status handler
 * during a fixed 30-second wait. WaitForReplies registers a LaunchReply, awaits its delay, reports
 * TimedOut to the handler, then removes the entry. ReceivedReply looks the id up and passes each
 * reply through while the entry exists. Disposing a LaunchReply drops its handler reference, so a
 * reply that finds the entry after disposal but before removal is ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Prime.Salvo
{
	public class LaunchReplyWaiter
	{
		/// <summary>
		/// The concurrent dictionary lets replies arrive on other threads while waits are added and
		/// removed.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, LaunchReply> _ackWaits;

		public LaunchReplyWaiter()
		{
			_ackWaits = new ConcurrentDictionary<Guid, LaunchReply>();
		}

		public async Task WaitForReplies(Guid requestId, SavedViewLauncher.IHandlesLaunchReplyStatus statusAcceptor)
		{
			var reply = new LaunchReply(statusAcceptor);
			// A duplicate request id fails TryAdd, so the second call logs a warning and returns
			// at once without waiting or reporting a timeout.
			if (!_ackWaits.TryAdd(requestId, reply))
			{
				Log.Warn("Could not start ack wait. This should never happen.");
				return;
			}

			using (reply)
			{
				await reply.Wait();
				// The TimedOut status is sent once the full delay ends, after any replies that
				// were forwarded during it.
				reply.SendTimeout(requestId);
			}

			_ackWaits.TryRemove(requestId, out _);
		}

		public void ReceivedReply(Guid requestId, ISerLaunchReply serLaunchReply)
		{
			if (_ackWaits.TryGetValue(requestId, out var serCpserClientPushAck))
			{
				Log.DebugFormat2(
					"Got Client Push Ack for request {0} with status {1}",
					requestId,
					serLaunchReply.Status);
				serCpserClientPushAck.ReceivedReply(requestId, serLaunchReply);
				return;
			}

			Log.DebugFormat1(
				"Could not find reply waiter for {0}. Probably not a request I sent.",
				requestId);
		}
	}

	public class LaunchReply : IDisposable
	{
		static readonly TimeSpan _waitForReplyTimeout = TimeSpan.FromSeconds(30);
		private SavedViewLauncher.IHandlesLaunchReplyStatus _statusAcceptor;

		public LaunchReply(SavedViewLauncher.IHandlesLaunchReplyStatus statusAcceptor)
		{
			_statusAcceptor = statusAcceptor;
		}

		public void Dispose()
		{
			_statusAcceptor = null;
		}

		public Task Wait()
		{
			return Task.Run(async () => await Task.Delay(_waitForReplyTimeout));
		}

		public void ReceivedReply(Guid requestId, ISerLaunchReply serLaunchReply)
		{
			if (_statusAcceptor != null)
			{
				string ccClusterId = serLaunchReply.Destination?.MonitorId;
				_statusAcceptor.HandleReplyStatus(
					requestId,
					serLaunchReply.Status,
					serLaunchReply.Destination?.DestinationUuid,
					ccClusterId);
			}
		}

		public void SendTimeout(Guid requestId)
		{
			if (_statusAcceptor != null)
			{
				_statusAcceptor.HandleReplyStatus(requestId, LaunchReplyStatus.TimedOut, null, null);
			}
		}
	}
}
