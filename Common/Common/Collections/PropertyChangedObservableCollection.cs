using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// An observable collection that also passes on the PropertyChanged of the items it holds.
    /// </summary>
    public class PropertyChangedObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // A Reset lists no items, so every held item is rehooked; removing first keeps any
            // item from being hooked twice.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (T item in Items)
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }
            // Removed and replaced items are unhooked so their changes are no longer passed on.
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.PropertyChanged -= Item_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            // Clearing raises only a Reset, which lists no old items, so the items are unhooked
            // here while still held.
            foreach (T item in Items)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Override to react to a held item's change; the sender is the item.
        /// </summary>
        protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnItemPropertyChanged(sender, e);
        }
    }
}
