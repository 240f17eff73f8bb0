using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Paging
{
    /// <summary>
    /// A collection whose items are loaded page by page in the background.
    /// </summary>
    public interface IAsyncCollection<T> : IEnumerable<T>
    {
        void Clear();

        void AddRange(IEnumerable<T> items);
    }
}
