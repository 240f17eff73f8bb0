using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces;
using System;

namespace Dranetia.Phoenix.UI.Cell
{
	/// <summary>
	/// Provides the start information of a cell that shows a data source: the data source id and content type of the cell,
	/// and its playback state when it is scheduled for playback.
	/// </summary>
	public class HasDatasourceCellStartInfo : HaveCellStartInfoBase
	{
		private readonly IDataSourceStartInfo _startInfo;

		public HasDatasourceCellStartInfo(IDataSourceStartInfo startInfo)
		{
			if (startInfo == null)
			{
				throw new ArgumentNullException();
			}
			_startInfo = startInfo;
		}

		/// <summary>
		/// Any play parameter that is not live counts as scheduled playback.
		/// </summary>
		public override bool isScheduledForPlayback => !_startInfo.PlayParameter.IsLive();

		public override void SetCellInfo(ISerCell cellInfo)
		{
			SetCellInfo(cellInfo, _startInfo);
		}

		public override void SetPlaybackState(ISerPlaybackState playbackState)
		{
			// Without a play parameter the playback state is left unchanged.
			if (_startInfo.PlayParameter != null)
			{
				SetPlaybackState(playbackState, _startInfo.PlayParameter);
			}
		}
	}
}
