using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dranetia.Phoenix.UI.Core
{
    public static class Helper
    {
        /// <summary>
        /// The values of an enum, in declaration order, as a list a view can bind to.
        /// </summary>
        public static ObservableCollection<T> GetEnumTypeObservableCollection<T>() where T : struct, Enum
        {
            return new ObservableCollection<T>(Enum.GetValues(typeof(T)).Cast<T>().Distinct());
        }

        /// <summary>
        /// Removes every item that matches the condition, one by one from the end, so an observable
        /// collection reports each removal.
        /// </summary>
        public static void RemoveAll<T>(System.Collections.Generic.IList<T> collection, Func<T, bool> condition)
        {
            for (int i = collection.Count - 1; i >= 0; i--)
            {
                if (condition(collection[i]))
                {
                    collection.RemoveAt(i);
                }
            }
        }
    }
}
