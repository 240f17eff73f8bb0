using System.Collections;
using System.ComponentModel;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Sorts the items of a list view by the column named in SortBy, in SortDirection.
    /// </summary>
    public abstract class ListViewCustomComparer<T> : IComparer
    {
        public string SortBy { get; set; }

        public ListSortDirection SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            return CompareObjects((T)x, (T)y);
        }

        protected abstract int CompareObjects(T x, T y);
    }
}
