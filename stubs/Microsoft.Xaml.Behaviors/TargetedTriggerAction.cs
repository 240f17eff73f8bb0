// Stand-in for Microsoft.Xaml.Behaviors.Wpf: a trigger action that acts on a target element.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TargetedTriggerAction<T> : TriggerAction where T : class
    {
        public static readonly DependencyProperty TargetObjectProperty =
            DependencyProperty.Register("TargetObject", typeof(object), typeof(TargetedTriggerAction<T>));

        /// <summary>The target set in XAML; without one the action acts on the element it is attached to.</summary>
        public object TargetObject
        {
            get { return GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        protected T Target => (TargetObject ?? AssociatedObject) as T;
    }
}
