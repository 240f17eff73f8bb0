using System;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces
{
    /// <summary>
    /// This class is used to define the sort criteria of a context menu item        
    /// </summary>
    public class RelayMenuItemSortCriteria
    {
        /// <summary>
        /// The name of the menu item
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The unique ID of the menu item
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The action of the menu item
        /// </summary>
        public string Action { get; private set; }

        /// <summary>
        /// Create a new sort criteria to be used while adding a menu item to the 'RelayMenu'
        /// </summary>
        /// <param name="name">The name of the menu item</param>
        /// <param name="action">The action of the menu item in the carousel context menu</param>
        /// <param name="id">the unique ID of the menu item in the carousel context menu</param>
        public RelayMenuItemSortCriteria(string name, string action, string id)
        {
            // Values are stored as given; no argument is checked, so a null name, action or id is
            // kept as null and only fails where a later sort reads it.
            Name = name;
            // Note the constructor order is name, action, id, while the properties are declared
            // Name, Id, Action; callers must pass action before id.
            Action = action;
            Id = id;
        }
    }
}
