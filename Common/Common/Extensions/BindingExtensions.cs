using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class BindingExtensions
    {
        /// <summary>
        /// Binds the target's property to the path on the source, through the converter when one is given.
        /// </summary>
        public static BindingExpressionBase CreateBindingForProperty(this DependencyObject target, DependencyProperty property, string path, object source, IValueConverter converter)
        {
            var binding = new Binding(path) { Source = source, Converter = converter };
            return BindingOperations.SetBinding(target, property, binding);
        }
    }
}
