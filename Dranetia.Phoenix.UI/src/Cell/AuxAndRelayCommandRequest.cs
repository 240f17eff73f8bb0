/*
 * Queries the data source's device for its relay outputs and auxiliary commands at the same time
 * and wraps both in a response. A missing data source or device yields an empty response rather
 * than null.
 */
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell
{
	public class AuxAndRelayCommandRequest
	{
		public async Task<AuxAndRelayCommandsResponse> Send(ISerDataSource dataSource)
		{
			var device = dataSource != null ? await dataSource.GetDevice() : null;

			ISerRelayOutputs relayOutputs = null;
			ISerAuxiliaryCommands auxOutputs = null;

			if (device != null)
			{
				var relaysTask = device.GetSerRelayOutputsAsync(true);
				var auxTask = device.GetSerAuxiliaryCommandsAsync();

				await Task.WhenAll(relaysTask, auxTask);

				relayOutputs = await relaysTask;
				auxOutputs = await auxTask;
			}

			return new AuxAndRelayCommandsResponse(auxOutputs?.AuxiliaryCommands, relayOutputs?.Relays);
		}
	}
}
