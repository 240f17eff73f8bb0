using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Common.Windows
{
    public static class VisualCleanupExtensions
    {
        /// <summary>
        /// Cleans up what a closed window's elements hold: every descendant element, and its data context, that can
        /// clean up (each once).
        /// </summary>
        public static void CleanupChildren(this Visual visual)
        {
            if (visual == null)
            {
                return;
            }
            var cleaned = new HashSet<ICleanup>();
            CleanupChildren(visual, cleaned);
        }

        private static void CleanupChildren(DependencyObject parent, HashSet<ICleanup> cleaned)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                CleanupChildren(child, cleaned);
                if (child is ICleanup element && cleaned.Add(element))
                {
                    element.Cleanup();
                }
                if ((child as FrameworkElement)?.DataContext is ICleanup dataContext && cleaned.Add(dataContext))
                {
                    dataContext.Cleanup();
                }
            }
        }
    }
}
