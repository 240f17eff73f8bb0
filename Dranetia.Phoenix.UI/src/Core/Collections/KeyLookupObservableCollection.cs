/*
 * An ObservableCollection that also keeps a dictionary from a caller-supplied key to each item,
 * giving direct lookup and removal by key. The insert, remove, set and clear overrides keep the
 * dictionary in step with the list. When replace events are enabled, each item's PropertyChanged
 * is re-raised as a Replace collection change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Dranetia.Phoenix.UI.Core.Collections
{
    public class KeyLookupObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Holds exactly the items in the list, keyed by _keyProvider. Because Dictionary.Add
        /// throws on a duplicate or null key, each key must be unique and non-null.
        /// </summary>
        private readonly Dictionary<object, T> _keyLookup = new Dictionary<object, T>();
        private readonly Func<T, object> _keyProvider;
        private readonly bool _generateReplaceEvents;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// keyProvider is called on every insert, remove and set. The key it returns for an item
        /// must stay the same while that item is in the list, or the dictionary entry won't be
        /// found on removal.
        /// </summary>
        public KeyLookupObservableCollection(Func<T, object> keyProvider, bool generateReplaceEvents = false)
        {
            _keyProvider = keyProvider;
            _generateReplaceEvents = generateReplaceEvents;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Removes an item by key and sends a NotifyCollectionChangedEventArgs if a value with the provided key exists
        /// </summary>
        /// <param name="key">The key</param>
        public void RemoveByKey(object key)
        {
            // A missing key is ignored. A present key goes through Remove, so RemoveItem updates
            // the dictionary and raises the usual Remove event.
            if (_keyLookup.ContainsKey(key))
                Remove(_keyLookup[key]);
        }

        /// <summary>
        /// Returns if the Collection contains a key
        /// </summary>
        /// <param name="key">The key to be found in the Collection</param>
        /// <returns>Whether or not the key is found</returns>
        public bool ContainsKey(object key)
        {
            return _keyLookup.ContainsKey(key);
        }

        /// <summary>
        /// Returns an element by key from the KeyLookupObservableCollection
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The object stored in the Collection with the matching key</returns>
        public T GetByKey(object key)
        {
            // Returns default(T), which is null for reference types, when the key is absent.
            return ContainsKey(key) ? _keyLookup[key] : default(T);
        }

        public object GetKey(T item)
        {
            return _keyProvider.Invoke(item);
        }

        #endregion Public methods

        #region ObservableCollection Overrides

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            // The list insert runs first. If the key already exists, the dictionary throws here
            // after the item has already been added to the list.
            _keyLookup.Add(GetKey(item), item);
            if (_generateReplaceEvents) item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            // The key is recomputed from the removed item, not stored per index.
            _keyLookup.Remove(GetKey(item));
            if (_generateReplaceEvents) item.PropertyChanged -= ItemPropertyChanged;
        }
        protected override void SetItem(int index, T item)
        {
            // The old item is captured before the base replace so that its key and its handler can
            // be removed afterwards.
            var oldItem = this[index];
            base.SetItem(index, item);
            _keyLookup.Remove(GetKey(oldItem));
            _keyLookup.Add(GetKey(item), item);
            if (_generateReplaceEvents)
            {
                oldItem.PropertyChanged -= ItemPropertyChanged;
                item.PropertyChanged += ItemPropertyChanged;
            }
        }

        protected override void ClearItems()
        {
            // Handlers are detached before the base clear, because enumerating `this` after it
            // would find no items.
            if (_generateReplaceEvents)
            {
                foreach (var item in this)
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
            base.ClearItems();
            _keyLookup.Clear();

        }

        /// <summary>
        /// The dictionary maps keys, not indexes, so a move needs no lookup update.
        /// </summary>
        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
        }

        void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Uses the same item as both the new and the old value, with no index, to signal that
            // this item's contents changed.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender));
        }

        #endregion ObservableCollection Overrides
    }
}
