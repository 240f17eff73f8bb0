/*
 * Decides, for each video cell and grid layout, whether the cell should switch to a
 * reduced-quality stream, and answers related questions about a tab's video quality and layout
 * density. DowngradeOrUpgradeVideoQuality passes the result of ShouldForceDowngradedStream to the
 * cell's own downgrade or upgrade call. Optera devices follow a rule based only on layout lists
 * and maximized state, while other devices also use the cell's area. The density checks parse the
 * grid ID into a LayoutType, and 10x10 and 13x13 layouts count as both super high and high
 * density.
 */
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Cell
{
    public static class VideoCellViewModelBaseExtensions
    {
        /// <summary>
        /// Cell area (Width times Height) below which a cell that is neither exempt nor maximized
        /// is downgraded; a 40 by 80 cell gives 3200, under 3600, so it is downgraded, while 60 by
        /// 60 gives exactly 3600 and keeps its stream.
        /// </summary>
        private const int SECONDARY_STREAM_AREA_THRESHOLD = 60 * 60;

        private static readonly string[] DOWNGRADE_EXEMPT_LAYOUTS = {LayoutType.Layout_2x2x00.ToLayoutTypeString()};

        /// <summary>
        /// Layouts in which an Optera cell keeps its full stream; in every other layout it is
        /// downgraded unless maximized, whatever the cell size.
        /// </summary>
        private static readonly string[] OPTERA_PRIMARY_LAYOUTS =
        {
            LayoutType.Layout_1x1x00.ToLayoutTypeString(),
            LayoutType.Layout_1x1x02.ToLayoutTypeString(),
            LayoutType.Layout_1x1x01.ToLayoutTypeString()
        };

        /// <summary>
        /// Returns the task from whichever quality call is chosen, so the caller can await the
        /// switch.
        /// </summary>
        public static Task DowngradeOrUpgradeVideoQuality(this VideoCellViewModelBase videoCell, ISerCellGridDefinition layout)
        {
            if (ShouldForceDowngradedStream(videoCell, layout))
                return videoCell.DowngradeVideoQuality();
            return videoCell.UpgradeVideoQuality();
        }
        
        public static bool ShouldForceDowngradedStream(this VideoCellViewModelBase videoCell, ISerCellGridDefinition layout)
        {
            // A null cell is never downgraded.
            if (videoCell == null) return false;

            // Optera devices skip the area rule; the endpoints of their data interfaces are only
            // written to the debug log before deciding.
            if (videoCell.DataSource?.DeviceInfo != null && videoCell.DataSource.DeviceInfo.DeviceType == StreamingDeviceType.Optera)
            {
                Log.Debug("DataInterface EndPoints");
                foreach (var dataInterface in videoCell.DataSource.DataInterfaces)
                {
                    Log.Debug($"    {dataInterface.EndPoint}");
                }
                return ShouldForceDowngradedStreamForOptera(layout, videoCell.IsMaximizedCellActivated);
            }

            return ShouldForceDowngradedStream(videoCell.CellDefinition, layout, videoCell.IsMaximizedCellActivated);
        }

        private static bool ShouldForceDowngradedStream(ISerCellDefinition cellDefinition, ISerCellGridDefinition layout, bool isMaximized)
        {
            // An exempt layout or a maximized cell keeps the stream; otherwise the area decides,
            // e.g. a 30 by 30 cell in another layout gives 900 < 3600 and is downgraded.
            return !(DOWNGRADE_EXEMPT_LAYOUTS.Contains(layout.ID) || isMaximized)
                    && cellDefinition.Width * cellDefinition.Height < SECONDARY_STREAM_AREA_THRESHOLD;
        }

        private static bool ShouldForceDowngradedStreamForOptera(ISerCellGridDefinition layout, bool isMaximized)
        {
            return !(OPTERA_PRIMARY_LAYOUTS.Contains(layout.ID) || isMaximized);
        }

        public static bool IsRtsp(this ICellParentTabViewModel parentTabViewModel)
        {
            // True only for the three Udp quality values; any other quality returns false.
            return (parentTabViewModel.VideoQuality == VideoQuality.UdpPrimary
                    || parentTabViewModel.VideoQuality == VideoQuality.UdpSecondary
                    || parentTabViewModel.VideoQuality == VideoQuality.UdpThird);
        }

        public static bool VideoQualitySupportsAdvancedAnalytics(this ICellParentTabViewModel parentTabViewModel)
        {
            // Relies on the VideoQuality enum order: Primary and every value declared after it
            // count as supporting advanced analytics.
            return parentTabViewModel.VideoQuality >= VideoQuality.Primary;
        }

        public static bool IsHighDensityLayout(this ISerCellGridDefinition serCellGridDefinition)
        {
            if (serCellGridDefinition.ID.IsNullOrEmpty())
                return false;

            // Super high density layouts are checked first, so they also count as high density.
            if (serCellGridDefinition.IsSuperHighDensityLayout())
                return true;

            // The ID is a grid layout id ("Tab7x7") or a layout type name; any other ID is a custom
            // layout, which is not high density.
            var currentLayoutType = serCellGridDefinition.ID.ToLayoutType();
            if (currentLayoutType == LayoutType.Layout_7x7x01)
                return true;

            return false;
        }

        public static bool IsSuperHighDensityLayout(this ISerCellGridDefinition serCellGridDefinition)
        {
            if (serCellGridDefinition.ID.IsNullOrEmpty())
                return false;

            // An ID that does not map to either of these two layout types yields false.
            var currentLayoutType = serCellGridDefinition.ID.ToLayoutType();
            if (currentLayoutType == LayoutType.Layout_10x10x01 || currentLayoutType == LayoutType.Layout_13x13x00)
                return true;

            return false;
        }
    }
}
