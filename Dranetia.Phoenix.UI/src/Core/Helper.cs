using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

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
        /// Removes every item that matches the condition.
        /// </summary>
        public static void RemoveAll<T>(ObservableCollection<T> collection, Func<T, bool> condition)
        {
            collection.RemoveAll(condition);
        }
    }
}
