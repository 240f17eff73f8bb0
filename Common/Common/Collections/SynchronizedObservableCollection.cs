using System.Collections.ObjectModel;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// An observable collection that may be changed from several threads: each change holds a lock.
    /// </summary>
    public class SynchronizedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _sync = new object();

        /// <summary>
        /// The lock each change holds; hold it to read or change several items at once.
        /// </summary>
        public object SynchronizeRoot => _sync;

        public static SynchronizedObservableCollection<T> Create(Dranetia.Phoenix.Common.Threading.IDispatcher dispatcher)
        {
            return new SynchronizedObservableCollection<T>();
        }

        /// <summary>
        /// A collection starting with the given items.
        /// </summary>
        public static SynchronizedObservableCollection<T> Create(Dranetia.Phoenix.Common.Threading.IDispatcher dispatcher, System.Collections.Generic.IEnumerable<T> items)
        {
            var collection = Create(dispatcher);
            foreach (var item in items ?? System.Linq.Enumerable.Empty<T>())
            {
                collection.Add(item);
            }
            return collection;
        }

        protected override void InsertItem(int index, T item)
        {
            lock (_sync)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync)
            {
                base.RemoveItem(index);
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (_sync)
            {
                base.SetItem(index, item);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (_sync)
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }

        protected override void ClearItems()
        {
            lock (_sync)
            {
                base.ClearItems();
            }
        }
    }
}
