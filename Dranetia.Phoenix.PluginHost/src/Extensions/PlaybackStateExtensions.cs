/*
 * Builds a realtime PlayParameter from a PlaybackState, reading Anchor and Initiate as Unix-epoch
 * ticks (100 ns units).
 */
using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.PluginHost.IPC.Services;

namespace Dranetia.Phoenix.PluginHost.Extensions
{
	public static class PlaybackStateExtensions
	{
		public static PlayParameter ToPlayParameter(this PlaybackState state)
		{
			return new PlayParameter(state.Speed, Instant.FromUnixTimeTicks(state.Anchor), Instant.FromUnixTimeTicks(state.Initiate), DecoderOperation.Realtime, 1);
		}
	}
}
