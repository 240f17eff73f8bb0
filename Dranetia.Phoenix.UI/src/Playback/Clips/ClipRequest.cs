/*
 * Identifies one clip query by the data source it was sent to and the time range it covered;
 * ClipCache keys and logs cached results by it.
 */
using System;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Clips
{
    internal class ClipRequest : IEquatable<ClipRequest>
    {
        public ClipRequest(ISerDataSource dataSource, DateTimeRange range)
        {
            DataSource = dataSource;
            Range = range;
        }

        public ISerDataSource DataSource { get; private set; }
        public DateTimeRange Range { get; private set; }

        public override string ToString()
        {
            return string.Format("[\"{0}\" {1}]", DataSource.Name, Range);
        }

        /// <summary>
        /// Two requests are equal when their ranges are equal and the DataSourceIDComparer treats
        /// their data sources as the same.
        /// </summary>
        public bool Equals(ClipRequest other)
        {
            return (Range.Equals(other.Range) &&
                new DataSourceIDComparer().Equals(DataSource, other.DataSource));
        }
    }
}
