using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Whether itemIndex is the last index of the ItemsControl that holds this item container.
        /// </summary>
        public static bool IsLastItemInItemsControl(this DependencyObject container, int itemIndex)
        {
            var itemsControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(container);
            return itemsControl != null && itemIndex == itemsControl.Items.Count - 1;
        }

        /// <summary>
        /// The nearest visual parent (or the element itself) of the type that matches the predicate.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject element, System.Func<T, bool> predicate) where T : class
        {
            while (element != null)
            {
                if (element is T match && predicate(match))
                {
                    return match;
                }
                element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>
        /// The nearest ancestor of type T in the visual tree (the element itself when it is one), or null.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject element) where T : class
        {
            while (element != null)
            {
                if (element is T found)
                {
                    return found;
                }
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>
        /// Every descendant of type T in the visual tree, depth first.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> FindVisualChildren<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                yield break;
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T found)
                {
                    yield return found;
                }
                foreach (var descendant in child.FindVisualChildren<T>())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The first descendant of type T in the visual tree (depth first), or null.
        /// </summary>
        public static T GetVisualChild<T>(this Visual element) where T : Visual
        {
            return System.Linq.Enumerable.FirstOrDefault(element.FindVisualChildren<T>());
        }
    }
}
