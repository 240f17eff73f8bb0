using System;
using System.Linq;
using System.Reflection;

namespace Dranetia.Phoenix.UI.ViewModel
{
    public static class ObjectComparisonExtensions
    {
        /// <summary>
        /// Whether both objects have equal values in every public instance property of T but the ignored ones.
        /// </summary>
        public static bool PublicInstancePropertiesEqual<T>(this T self, T to, params string[] ignore)
        {
            if (self == null || to == null)
            {
                return self == null && to == null;
            }
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !ignore.Contains(p.Name))
                .All(p => Equals(p.GetValue(self, null), p.GetValue(to, null)));
        }
    }
}
