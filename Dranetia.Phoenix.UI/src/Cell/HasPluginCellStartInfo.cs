/*
 * Writes a cell's start state for a plugin. The plugin's optional data source start info is
 * applied first, and the plugin's identity and content type are applied after it.
 */
using System;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Interfaces.Plugins;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Interfaces.Cell;

namespace Dranetia.Phoenix.UI.Cell
{
	public class HasPluginCellStartInfo : HaveCellStartInfoBase
	{
		private readonly IPluginStartInfo _startInfo;

		public HasPluginCellStartInfo(IPluginStartInfo startInfo)
		{
			if (startInfo == null)
			{
				throw new ArgumentNullException();
			}

			_startInfo = startInfo;
		}

		public override bool isScheduledForPlayback
		{
			get
			{
				var opt = _startInfo.DataSourceStartInfo;
				// A plugin without data source start info is never scheduled for playback.
				return opt == null ? false : !opt.PlayParameter.IsLive();
			}
		}

		public override void SetCellInfo(ISerCell cellInfo)
		{
			if (cellInfo == null)
			{
				throw new ArgumentNullException();
			}

			if (_startInfo.DataSourceStartInfo != null)
			{
				SetCellInfo(cellInfo, _startInfo.DataSourceStartInfo);
			}

			cellInfo.PluginID = _startInfo.ID;
			cellInfo.PluginKey = _startInfo.Key;
			// This must follow the data source step, because the base SetCellInfo sets ContentType
			// to Video. Native plugins become Plugin and every other type becomes WebApp.
			cellInfo.ContentType = _startInfo.Type == PluginType.Native
															? CellContentType.Plugin
															: CellContentType.WebApp;
		}

		public override void SetPlaybackState(ISerPlaybackState playbackState)
		{
			// Does nothing when there is no data source start info or it has no play parameter.
			if (_startInfo.DataSourceStartInfo?.PlayParameter != null)
			{
				SetPlaybackState(playbackState, _startInfo.DataSourceStartInfo.PlayParameter);
			}
		}
	}
}
