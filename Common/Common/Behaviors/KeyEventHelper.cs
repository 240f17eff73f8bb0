using System.Windows;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// Marks elements that handle their own key events, so window-wide shortcuts leave them alone.
    /// </summary>
    public static class KeyEventHelper
    {
        public static readonly DependencyProperty HandlesOwnKeyEventsProperty = DependencyProperty.RegisterAttached(
            "HandlesOwnKeyEvents", typeof(bool), typeof(KeyEventHelper), new PropertyMetadata(false));

        public static bool GetHandlesOwnKeyEvents(DependencyObject element)
        {
            return (bool)element.GetValue(HandlesOwnKeyEventsProperty);
        }

        public static void SetHandlesOwnKeyEvents(DependencyObject element, bool value)
        {
            element.SetValue(HandlesOwnKeyEventsProperty, value);
        }
    }
}
