/*
 * Dependency object whose bindable IsUnique flag, true by default, gives a validation rule a value
 * it can read through data binding.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Login.ValidationRules
{
    public class IsUniqueChecker : DependencyObject
    {
        public static readonly DependencyProperty IsUniqueProperty =
            DependencyProperty.Register("IsUnique", typeof(bool), typeof(IsUniqueChecker),
            new FrameworkPropertyMetadata(true, IsUniqueChanged));

        public bool IsUnique
        {
            get { return (bool)GetValue(IsUniqueProperty); }
            set { SetValue(IsUniqueProperty, value); }
        }

        /// <summary>
        /// Empty callback; changing IsUnique triggers no action here.
        /// </summary>
        private static void IsUniqueChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
        }
    }
}
