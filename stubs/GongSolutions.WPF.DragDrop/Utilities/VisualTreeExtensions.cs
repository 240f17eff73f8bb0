// Stand-in for GongSolutions.Wpf.DragDrop.Utilities' visual tree helpers.
using System.Windows;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class VisualTreeExtensions
    {
        public static T GetVisualAncestor<T>(this DependencyObject d) where T : class
        {
            DependencyObject item = d == null ? null : VisualTreeHelper.GetParent(d);
            while (item != null && !(item is T))
            {
                item = VisualTreeHelper.GetParent(item);
            }
            return item as T;
        }
    }
}
