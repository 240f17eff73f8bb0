using System;
using System.Collections;
using System.Linq;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class IListExtensions
    {
        public static bool IsNullOrEmpty<T>(this System.Collections.Generic.IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Whether the list holds items of the type: a list declared of it (or of a type derived from it), or whose
        /// items all are of it.
        /// </summary>
        public static bool IsListOf(this IList list, Type itemType)
        {
            if (list == null)
            {
                return false;
            }
            var declaredItemType = list.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                ?.GetGenericArguments()[0];
            if (declaredItemType != null && itemType.IsAssignableFrom(declaredItemType))
            {
                return true;
            }
            return list.Count > 0 && list.Cast<object>().All(item => itemType.IsInstanceOfType(item));
        }
    }
}
