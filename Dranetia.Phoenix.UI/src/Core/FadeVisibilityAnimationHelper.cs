using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Dranetia.Phoenix.UI.Core
{
    /// <summary>
    /// Fades an element's opacity from one value to another over a time; a zero time sets it at once.
    /// </summary>
    public static class FadeVisibilityAnimationHelper
    {
        /// <summary>
        /// collapseWhenTransparent hides the element once it has faded out completely.
        /// </summary>
        public static void FadeFromTo(UIElement element, double from, double to, int durationInMilliseconds, bool collapseWhenTransparent)
        {
            if (element == null)
            {
                return;
            }

            element.BeginAnimation(UIElement.OpacityProperty, null);
            if (durationInMilliseconds <= 0)
            {
                element.Opacity = to;
                OnFaded(element, to, collapseWhenTransparent);
                return;
            }

            var animation = new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(durationInMilliseconds));
            animation.Completed += (s, e) => OnFaded(element, to, collapseWhenTransparent);
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        private static void OnFaded(UIElement element, double to, bool collapseWhenTransparent)
        {
            if (collapseWhenTransparent && to <= 0)
            {
                element.Visibility = Visibility.Collapsed;
            }
        }
    }
}
