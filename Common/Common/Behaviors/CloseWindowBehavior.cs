using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// When <see cref="IsCloseWindowBehavior"/> is set, the window it is attached to closes on the Close command.
    /// </summary>
    public class CloseWindowBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty IsCloseWindowBehaviorProperty = DependencyProperty.Register(
            "IsCloseWindowBehavior", typeof(bool), typeof(CloseWindowBehavior), new PropertyMetadata(false));

        /// <summary>
        /// The binding is kept so that OnDetaching removes exactly this binding and leaves the
        /// window's other command bindings alone.
        /// </summary>
        private CommandBinding _closeBinding;

        public bool IsCloseWindowBehavior
        {
            get { return (bool)GetValue(IsCloseWindowBehaviorProperty); }
            set { SetValue(IsCloseWindowBehaviorProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The executed handler checks the flag again, because Close can be invoked without
            // CanExecute being queried first.
            _closeBinding = new CommandBinding(ApplicationCommands.Close,
                (s, e) => { if (IsCloseWindowBehavior) AssociatedObject.Close(); },
                (s, e) => e.CanExecute = IsCloseWindowBehavior);
            AssociatedObject.CommandBindings.Add(_closeBinding);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.CommandBindings.Remove(_closeBinding);
            base.OnDetaching();
        }
    }
}
