using System.Windows;
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// Watches the value bound to <see cref="Binding"/> (or to <see cref="WatchedBinding"/>) and raises
    /// <see cref="BindingPropertyChanged"/> (with the behavior as sender) each time it changes, so a view's
    /// code-behind can react to a view model property. A view that implements <see cref="IBindingWatcherCallback"/>
    /// is told through BindingToWatchChanged as well.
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

        /// <summary>
        /// The binding to watch, evaluated against the watched element's DataContext when
        /// <see cref="WatchDataContext"/> is set.
        /// </summary>
        public BindingBase WatchedBinding { get; set; }

        /// <summary>
        /// Evaluates <see cref="WatchedBinding"/> against the DataContext of the element the behavior is attached to.
        /// </summary>
        public bool WatchDataContext { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            var watchedBinding = WatchedBinding;
            if (watchedBinding == null)
            {
                return;
            }
            if (WatchDataContext && watchedBinding is System.Windows.Data.Binding binding)
            {
                // Read through the element itself, so the value follows each DataContext the element is given.
                watchedBinding = new System.Windows.Data.Binding("DataContext." + binding.Path?.Path)
                {
                    Source = AssociatedObject,
                    Converter = binding.Converter,
                    ConverterParameter = binding.ConverterParameter
                };
            }
            BindingOperations.SetBinding(this, BindingProperty, watchedBinding);
        }

        protected override void OnDetaching()
        {
            if (WatchedBinding != null)
            {
                BindingOperations.ClearBinding(this, BindingProperty);
            }
            base.OnDetaching();
        }

        private static void OnBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (BindingWatcherBehavior)d;
            behavior.BindingPropertyChanged?.Invoke(behavior, e);
            (behavior.AssociatedObject as IBindingWatcherCallback)?.BindingToWatchChanged(behavior, e);
        }
    }
}
