/*
 * Immutable message that pairs an access point id with an ISerEvent, so that receivers know which
 * access point the event concerns.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Events
{
	internal class AccessControlEventMessage
	{
		public AccessControlEventMessage(string accessPointId, ISerEvent @event)
		{
			this.AccessPointId = accessPointId;
			this.Event = @event;
		}

		public string AccessPointId { get; }

		public ISerEvent Event { get; }
	}
}
