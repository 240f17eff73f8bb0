/*
 * Classifies data sources for the source list and for streaming.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using Dranetia.Phoenix.UI.Cell;
    using Dranetia.Serenity.Interfaces;

    public static class SerDataSourceExtensions
    {
        public static bool ShouldAddDataSourceToSourceList(this ISerDataSource dataSource)
        {
            // Needs a non-null source; true only for VDS sources that are live, recorded or both.
            return dataSource.DataSourceType == DataSourceType.VDS && (dataSource.Live || dataSource.Recorded);
        }

        /// <summary>
        /// Returns false for any null or NullDataSource
        /// </summary>
        public static bool IsStreamable(this ISerDataSource dataSource)
        {
            return dataSource != null && !(dataSource is NullDataSource);
        }
    }
}
