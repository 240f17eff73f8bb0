/*
 * Defines an attached string property whose changes raise the CollabTabChanged routed event on the
 * element, carrying the new value.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.DataTypes.CollabTab;

namespace Dranetia.Phoenix.UI.Tab.CollabTab
{
    public static class CollabTabChangedBehavior
    {
        public static readonly DependencyProperty ChangeOriginatorProperty;
        private const string DEFAULT_VALUE = "not set"; 

        static CollabTabChangedBehavior()
        {
            ChangeOriginatorProperty = DependencyProperty.RegisterAttached("ChangeOriginator", typeof(string), typeof(CollabTabChangedBehavior), new UIPropertyMetadata(DEFAULT_VALUE, PropertyChangedCallback));
        }

        public static string GetChangeOriginator(DependencyObject obj)
        {
            return (string)obj.GetValue(ChangeOriginatorProperty);
        }
        public static void SetChangeOriginator(DependencyObject obj, string value)
        {
            // Appending the time makes each set differ from the previous value, so the change
            // callback runs even when the same originator is set twice.
            value = $"{value} - {DateTime.Now}";

            obj.SetValue(ChangeOriginatorProperty, value);
        }

        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Skips the first real assignment (from unset or the default) and any reset to the
            // default, so only later changes raise the event.
            if (dependencyPropertyChangedEventArgs.OldValue == DependencyProperty.UnsetValue 
                || (string)dependencyPropertyChangedEventArgs.OldValue == DEFAULT_VALUE
                || (string)dependencyPropertyChangedEventArgs.NewValue == DEFAULT_VALUE)
            {
                return;
            }

            // Targets that are not UIElements cannot raise routed events and are ignored.
            if (dependencyObject is UIElement element)
            {
                var args = new CollabTabChangedArgs(CollabTabChanged.CollabTabChangedEvent, element, (string)dependencyPropertyChangedEventArgs.NewValue);

                element.RaiseEvent(args);
            }
        }
    }
}
