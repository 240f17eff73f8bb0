// Stand-in for the Serenity SDK's data source comparer: two data sources are the same when their IDs are.
using System.Collections.Generic;

namespace Dranetia.Serenity.Interfaces
{
    public class DataSourceIDComparer : IEqualityComparer<ISerDataSource>
    {
        public bool Equals(ISerDataSource x, ISerDataSource y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            return x != null && y != null && x.ID == y.ID;
        }

        public int GetHashCode(ISerDataSource obj)
        {
            return obj?.ID?.GetHashCode() ?? 0;
        }
    }
}
