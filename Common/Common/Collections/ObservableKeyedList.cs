using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// An observable list whose items are also found by a key taken from each item. While
    /// MajorChange is active no change is announced; one Reset follows when it ends.
    /// </summary>
    public class ObservableKeyedList<TKey, T> : ObservableCollection<T>
    {
        private readonly Func<T, TKey> _keySelector;
        /// <summary>
        /// Kept in step with the list under _sync.
        /// </summary>
        private readonly Dictionary<TKey, T> _byKey = new Dictionary<TKey, T>();
        private readonly object _sync = new object();
        private bool _changedDuringMajorChange;

        public ObservableKeyedList(Func<T, TKey> keySelector)
        {
            _keySelector = keySelector;
            // The list owns its scope, so this handler lives exactly as long as the list.
            MajorChange.Ended += MajorChange_Ended;
        }

        public SimpleScope.SimpleScope MajorChange { get; } = new SimpleScope.SimpleScope();

        /// <summary>
        /// The item with this key, or the default value when there is none.
        /// </summary>
        public T Find(TKey key)
        {
            TryGetValue(key, out var item);
            return item;
        }

        public bool TryGetValue(TKey key, out T item)
        {
            lock (_sync)
            {
                // Dictionary rejects null keys, so a null key is reported as not found instead of
                // throwing.
                if (key != null)
                {
                    return _byKey.TryGetValue(key, out item);
                }
                item = default(T);
                return false;
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected override void InsertItem(int index, T item)
        {
            lock (_sync)
            {
                base.InsertItem(index, item);
                _byKey[_keySelector(item)] = item;
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync)
            {
                // Read the key before the base removes the item, while this[index] is still that
                // item.
                _byKey.Remove(_keySelector(this[index]));
                base.RemoveItem(index);
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (_sync)
            {
                // The old key is taken before the base replaces the item; afterwards this[index]
                // is the new one.
                _byKey.Remove(_keySelector(this[index]));
                base.SetItem(index, item);
                _byKey[_keySelector(item)] = item;
            }
        }

        protected override void ClearItems()
        {
            lock (_sync)
            {
                _byKey.Clear();
                base.ClearItems();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Changes inside a major change only mark the list; MajorChange_Ended raises one
            // Reset.
            if (MajorChange.IsActive)
            {
                _changedDuringMajorChange = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        private void MajorChange_Ended(object sender, EventArgs e)
        {
            // No Reset when the major change made no change.
            if (_changedDuringMajorChange)
            {
                _changedDuringMajorChange = false;
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
