using Dranetia.Phoenix.Common.ViewModel;
using System.Linq.Expressions;

namespace Dranetia.Phoenix.UI.Core.Collections
{
    /// <summary>
    /// Item for a Selection List. Has a selection bool
    /// </summary>
    /// <typeparam name="T">Type parameter</typeparam>
    public class SelectionItem<T> : SeObservableObject
    {
        private bool _isSelected;

        /// <summary>
        /// Constructor for a Selection Item
        /// </summary>
        /// <param name="element">Item of type T</param>
        /// <param name="isSelected">Initial selection value</param>
        public SelectionItem(T element, bool isSelected)
        {
            Element = element;
            // Raised before any listener can subscribe, so a SelectionList never counts this
            // initial value.
            IsSelected = isSelected;
        }

        /// <summary>
        /// Constructor for a selection item
        /// </summary>
        /// <param name="element"></param>
        public SelectionItem(T element)
            : this(element, false)
        {

        }

        /// <summary>
        /// Bool indicating whether this item is selected in the Selection List
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Notifies only when the value changes; SelectionList
                // counts each notification as a change.
                if (_isSelected == value) return;
                _isSelected = value;
                RaisePropertyChanged( () => IsSelected );
            }
        }

        /// <summary>
        /// Element that this item wraps
        /// </summary>
        public T Element { get; set; }

    }
}
