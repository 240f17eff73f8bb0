using System;

namespace Dranetia.Phoenix.DataTypes.Streaming
{
    /// <summary>
    /// A data source shown in a cell, by its id; two entries with the same id are the same source.
    /// </summary>
    public class OnScreenDataSource : IEquatable<OnScreenDataSource>
    {
        public OnScreenDataSource(string dataSourceID)
        {
            DataSourceID = dataSourceID;
        }

        public string DataSourceID { get; }

        public bool Equals(OnScreenDataSource other)
        {
            return other != null && string.Equals(DataSourceID, other.DataSourceID, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as OnScreenDataSource);

        public override int GetHashCode() => DataSourceID?.GetHashCode() ?? 0;

        public override string ToString() => DataSourceID;
    }
}
