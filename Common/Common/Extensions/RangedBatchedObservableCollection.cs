using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// The observable collection that holds a data source's clips and bookmarks; changes may come from
    /// several threads.
    /// </summary>
    public class RangedBatchedObservableCollection<T> : SynchronizedObservableCollection<T>
    {
        public static RangedBatchedObservableCollection<T> Create(IDispatcher dispatcher)
        {
            return new RangedBatchedObservableCollection<T>();
        }

        private int _deferCount;
        private bool _changedWhileDeferred;

        /// <summary>
        /// Holds back change notifications until the scope returned is disposed; then one Reset tells of them all.
        /// </summary>
        public IDisposable DeferNotification()
        {
            _deferCount++;
            return new DeferScope(this);
        }

        /// <summary>
        /// Removes every item that matches; returns how many went.
        /// </summary>
        public int RemoveAll(Predicate<T> match)
        {
            var toRemove = this.Where(item => match(item)).ToList();
            foreach (T item in toRemove)
            {
                Remove(item);
            }
            return toRemove.Count;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_deferCount > 0)
            {
                _changedWhileDeferred = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_deferCount == 0)
            {
                base.OnPropertyChanged(e);
            }
        }

        private void EndDefer()
        {
            if (--_deferCount == 0 && _changedWhileDeferred)
            {
                _changedWhileDeferred = false;
                base.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
                base.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private sealed class DeferScope : IDisposable
        {
            private RangedBatchedObservableCollection<T> _owner;

            public DeferScope(RangedBatchedObservableCollection<T> owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                _owner?.EndDefer();
                _owner = null;
            }
        }
    }
}
