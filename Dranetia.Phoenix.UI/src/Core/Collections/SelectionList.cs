using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Dranetia.Phoenix.UI.Core.Collections
{
    /// <summary>
    /// A list where the elements can be marked as selected such as those used in Rules like "PTZ Preset(s)"
    /// </summary>
    /// <typeparam name="T">The type contained in the list</typeparam>
    public class SelectionList<T> : List<SelectionItem<T>>, INotifyPropertyChanged
    {
        /// <summary>
        /// Changes only through IsSelected notifications from items added with AddItem; items added
        /// through the inherited List methods are not watched.
        /// </summary>
        private int _selectionCount;

        // event raised when the property is changed. It should be raised in the property setter
        public event PropertyChangedEventHandler PropertyChanged;
        private void item_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if (sender as SelectionItem<T> != null)
            {
                // Must match the name raised by SelectionItem.IsSelected; if that property is
                // renamed, the count stops changing.
                if (e.PropertyName == "IsSelected")
                {
                    // One up for each notification reporting true and one down for each reporting
                    // false, so the count is right only when each notification follows a real
                    // change.
                    if ((sender as SelectionItem<T>).IsSelected)
                    {
                        SelectionCount++;
                    }
                    else
                    {
                        SelectionCount--;
                    }
                }
            }
        }

        public SelectionList()
        {
            
        }

        /// <summary>
        /// Constructor for a new Selection List with elements of type T
        /// </summary>
        /// <param name="elements">Elements that this selection list will contain</param>
        public SelectionList(IEnumerable<T> elements)
        {
            // Each element is wrapped unselected, so a new list starts with a count of zero.
            foreach ( var element in elements )
            {
                AddItem( element );
            }
        }

        /// <summary>
        /// Adds an item to the Selection List
        /// </summary>
        /// <param name="element">Element to add</param>
        public void AddItem( T element )
        {
            var item = new SelectionItem<T>( element );
            item.PropertyChanged += item_PropertyChanged;
            Add( item );
        }

        /// <summary>
        /// Returns all selected elements in the Selection List
        /// </summary>
        /// <returns>Selected elements</returns>
        public IEnumerable<T> GetSelection()
        {
            // Deferred query: the selection is read again each time the result is enumerated.
            return from element in this where element.IsSelected select element.Element;
        }

        /// <summary>
        /// Returns all selected elements in the Selection List using the given expression as the SelectionItem picker. This allows the use of elements other than the Element element of the SelectionItem.
        /// </summary>
        /// <returns>Selected elements</returns>
        public IEnumerable<U> GetSelection<U>( Func<SelectionItem<T>, U> expression )
        {
            return from element in this where element.IsSelected select expression( element );
        }

        /// <summary>
        /// Count of number of selected items in the SelectionList
        /// </summary>
        public int SelectionCount
        {
            get { return _selectionCount; }
            private set
            {
                _selectionCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectionCount"));
            }
        }

    }
}
