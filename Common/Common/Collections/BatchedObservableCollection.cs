using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// An observable collection whose change notifications can be held back while a batch of changes is made: when the
    /// last DeferNotification scope ends, one Reset is raised if anything changed.
    /// </summary>
    public class BatchedObservableCollection<T> : SynchronizedObservableCollection<T>
    {
        private int _deferCount;
        private bool _changedWhileDeferred;

        /// <summary>
        /// A collection to be filled and read on the dispatcher's thread.
        /// </summary>
        public static new BatchedObservableCollection<T> Create(Dranetia.Phoenix.Common.Threading.IDispatcher dispatcher)
        {
            return new BatchedObservableCollection<T>();
        }

        public IDisposable DeferNotification()
        {
            _deferCount++;
            return new DeferScope(this);
        }

        /// <summary>
        /// Orders the items by the key, moving them in place.
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            var sorted = this.OrderBy(keySelector).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                var oldIndex = IndexOf(sorted[i]);
                if (oldIndex != i)
                {
                    Move(oldIndex, i);
                }
            }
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
            if (_deferCount > 0)
            {
                return;
            }
            base.OnPropertyChanged(e);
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
            private BatchedObservableCollection<T> _owner;

            public DeferScope(BatchedObservableCollection<T> owner)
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
