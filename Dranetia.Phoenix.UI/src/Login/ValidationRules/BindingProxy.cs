/*
 * Freezable holding one bindable Data object; placed in resources, it lets elements outside the
 * visual tree bind to a DataContext through it.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Login.ValidationRules
{
    /// <summary>
    /// This class is described and used in a stackoverflow.com example.
    /// http://stackoverflow.com/questions/1678314/data-binding-fails-because-datacontext-is-not-inherited
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this factory so instances can be created for cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new FrameworkPropertyMetadata(null, DataChanged));

        /// <summary>
        /// Empty callback; a change of Data triggers nothing beyond normal binding updates.
        /// </summary>
        private static void DataChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
        }
    }
}
