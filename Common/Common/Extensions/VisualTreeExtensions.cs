using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T in the visual tree (the element itself when it is one), or null.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject element) where T : DependencyObject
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
    }
}
