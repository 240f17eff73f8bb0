/*
 * Lets callers get or set a view's DataContext and Content through one interface.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.View
{
    public interface ISeViewBase
    {
        object DataContext { get; set; }

       object Content { get; set; }
    }
}
