/*
 * Resolves a data source ID into its data interfaces for a cell, then builds the video
 * configuration the cell requests. SetUpDataSource fills DataSource and the interface lists, which
 * the other members read. GetVideoConfiguration combines the parent tab, rotation, user
 * preferences and overlay flags into a single request. The helper can also check whether a system
 * configuration belongs to the data source's site and report the stream resolution.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public interface ICellDataSourceHelper
    {
        ISerDataSource DataSource { get; }
        ISerDataInterface PrimaryDataInterface { get; }
        ISerDataInterface SecondaryDataInterface { get; }

        IReadOnlyList<ISerDataInterface> AvailableDataInterfaces { get; }  // undecorated
        IReadOnlyList<ISerDataInterface> SelectedDataInterfaces { get; }   // decorated with any modifiers such as enhanced storage

        /// <summary>
        /// By default this reads from primary storage and does not force a refresh. Pass
        /// forceRefresh as true to rebuild even when the same ID is set again.
        /// </summary>
        Task SetUpDataSource(string dataSourceId, VideoQuality requestedQuality, StorageSource dataStorageSource = StorageSource.Primary, bool forceRefresh = false);

        /// <summary>
        /// The eight show flags and forceDowngrade are all bool and positional, so swapping two
        /// arguments still compiles but enables the wrong overlays. Seven of the show flags match
        /// properties on ICellContextMenuHelper. showAdvancedAnalyticsActiveOverlays has no
        /// counterpart there.
        /// </summary>
        VideoConfiguration GetVideoConfiguration(ICellParentTabViewModel parentTabViewModel,
            VideoRotation rotation,
            bool forceDowngrade,
            ISerPhxUserPreferences userPreferences,
            bool showSimpleMotionOverlay,
            bool showAnalyticsDrawingDataOverlay,
            bool showLatencyMeasurementTool,
            bool showAdvancedAnalyticsActiveOverlays,
            bool showAdvancedAnalyticsBoundingBoxes,
            bool showAdvancedAnalyticsDetectionZones,
            bool showAdvancedAnalyticsCountingLines,
            bool showAdvancedAnalyticsCountingLineCounts);

        bool IsConfigurationForDataSourceSite(SystemConfigurationModel systemConfigurationModel);

        System.Windows.Size GetResolution();
    }
}
