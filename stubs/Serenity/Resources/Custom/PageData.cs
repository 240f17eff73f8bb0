// Stand-in for the video management server's client SDK (Dranetia.Serenity): one page of a paged answer.
using System.Collections.Generic;

namespace Dranetia.Serenity.Resources.Custom
{
    public class PageData<T>
    {
        public PageData(IList<T> data, int itemsRetrieved, int? totalItems)
        {
            Data = data;
            ItemsRetrieved = itemsRetrieved;
            TotalItems = totalItems;
        }

        public IList<T> Data { get; }
        public int ItemsRetrieved { get; }
        public int? TotalItems { get; }
    }
}
