// Stand-in for the video management server's client SDK (Dranetia.Serenity): a collection resource of a system.
using System.Collections.Generic;

namespace Dranetia.Serenity.Resources
{
    public class SerCollectionBase<T>
    {
        public virtual List<T> Items { get; set; } = new List<T>();
    }
}
