/*
 * Carries a device's auxiliary commands and relay outputs back to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell
{
	public class AuxAndRelayCommandsResponse
	{
		public bool HasAuxCommands => AuxiliaryCommands.Any();

		public bool HasRelayCommands => RelayOutputs.Any();

		public IList<ISerAuxiliaryCommand> AuxiliaryCommands { get; }

		public IList<ISerRelayOutput> RelayOutputs { get; }

		public AuxAndRelayCommandsResponse(
			IList<ISerAuxiliaryCommand> auxCommands,
			IList<ISerRelayOutput> relayOutputs)
		{
			// Null inputs become empty lists, so neither list is ever null and HasAuxCommands and
			// HasRelayCommands return false instead of throwing.
			AuxiliaryCommands = auxCommands ?? new List<ISerAuxiliaryCommand>();
			RelayOutputs = relayOutputs ?? new List<ISerRelayOutput>();
		}
	}
}
