/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; the
 * control adds no logic of its own beyond that.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Common.Analytics;

namespace Dranetia.Phoenix.UI.Cell.Analytics
{
	public partial class VideoCellAdvancedAnalyticsLayer : UserControl
	{
		public VideoCellAdvancedAnalyticsLayer()
		{
			InitializeComponent();
		}
	}
}
