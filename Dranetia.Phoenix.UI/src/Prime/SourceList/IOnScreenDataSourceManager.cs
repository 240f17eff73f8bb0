using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.PluginHost.Host;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    // This updates the DataSource State strings like offline, and stream Count
    // It tracks the available and streaming cameras, because the Source List
    // (in the offsite plugin) cannot track these items.
    public interface IOnScreenDataSourceManager : IOnscreenDataSourceContainer
    {
       
        /// <summary>
        /// True when at least one on-screen element currently shows the data source.
        /// </summary>
        bool IsDataSourceOnScreen(string dataSourceID);

        /// <summary>
        /// Each registration should be paired with UnregisterForUpdates, or the element keeps
        /// getting state updates.
        /// </summary>
        void RegisterForUpdates(IDataSourceFrameworkElement source);

        /// <summary>
        /// When dataSourceID is null, the element's own data source is presumably used.
        /// </summary>
        void UnregisterForUpdates(IDataSourceFrameworkElement source, string dataSourceID = null);

        /// <summary>
        /// Streaming changes feed the per-source count that GetStreamCount returns.
        /// </summary>
        void StreamingStateChanged(OnScreenDataSource onScreenDataSource, ICanDoPlayback stream, bool isStreaming);

        /// <summary>
        /// Number of streams currently counted for the data source; zero when none.
        /// </summary>
        int GetStreamCount(string dataSourceID);
        void Clear();
        void QueryAllStreams();
        /// <summary>
        /// Cleanup is deferred rather than run on the spot.
        /// </summary>
        void ScheduleStreamCleanup();
        void SetDataSourceState(string dataSourceID, bool isOnline);
	}
}
