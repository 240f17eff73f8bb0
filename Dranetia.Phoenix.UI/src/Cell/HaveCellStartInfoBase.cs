/*
 * Holds the shared logic that writes a cell's data source id, content type and loop time. It also
 * builds a playback state centred on the play parameter's anchor time. Subclasses decide which
 * start info to pass in.
 */
using System;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.UI.Cell
{
	public abstract class HaveCellStartInfoBase : IHaveCellStartInfo
	{
		private static readonly int SCOPE_RADIUS_IN_MINUTES = 30;

		public abstract bool isScheduledForPlayback { get; }

		public abstract void SetCellInfo(ISerCell cellInfo);

		public abstract void SetPlaybackState(ISerPlaybackState playbackState);

		protected virtual void SetCellInfo(ISerCell cellInfo, IDataSourceStartInfo startInfo)
		{
			if (cellInfo == null)
			{
				throw new ArgumentNullException();
			}

			cellInfo.DataSourceID = startInfo.ID;
			cellInfo.ContentType = CellContentType.Video;

			// A zero or negative loop duration is stored as TimeSpan.Zero.
			cellInfo.LoopTime = startInfo.LoopDuration.Ticks > 0
											? startInfo.LoopDuration
											: TimeSpan.Zero;
		}

		protected virtual void SetPlaybackState(ISerPlaybackState playbackState, IPlayParameter playParam)
		{
			// A live play parameter leaves the playback state unchanged.
			if (playParam.IsLive())
			{
				return;
			}

			var anchor = playParam.Anchor.ToDateTimeUtc();

			playbackState.VcrMode = playParam.IsPaused() ? VcrMode.Pause : VcrMode.Play;
			playbackState.Speed = playParam.Speed;
			playbackState.Timestamp = anchor;

			// Playback scope is the range of time where the vcr bar can scrub / play for playback / search.
			playbackState.StartRange = anchor.AddMinutes(-SCOPE_RADIUS_IN_MINUTES);
			// With the 30-minute radius, an anchor of 12:00 UTC gives a range of 11:30 to 12:30
			// and a scope of 60 minutes.
			playbackState.EndRange = anchor.AddMinutes(SCOPE_RADIUS_IN_MINUTES);
			playbackState.PlaybackScopeInMinutes = SCOPE_RADIUS_IN_MINUTES * 2;		// For resolving request at the server

			// The as cast stores null when playParam is not a PlayParameter.
			playbackState.PlayParameter = playParam as PlayParameter;
		}
	}
}
