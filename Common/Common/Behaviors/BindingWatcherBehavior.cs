using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// Watches the value bound to <see cref="Binding"/> and raises <see cref="BindingPropertyChanged"/> (with the
    /// behavior as sender) each time it changes, so a view's code-behind can react to a view model property.
    /// </summary>
    public class BindingWatcherBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register(
            "Binding", typeof(object), typeof(BindingWatcherBehavior), new PropertyMetadata(null, OnBindingChanged));

        public event DependencyPropertyChangedEventHandler BindingPropertyChanged;

        public object Binding
        {
            get { return GetValue(BindingProperty); }
            set { SetValue(BindingProperty, value); }
        }

        private static void OnBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (BindingWatcherBehavior)d;
            behavior.BindingPropertyChanged?.Invoke(behavior, e);
        }
    }
}
