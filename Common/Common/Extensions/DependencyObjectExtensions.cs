using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T in the visual tree, not counting the element itself, or null.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            var parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
