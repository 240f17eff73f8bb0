/*
 * Base user control exposing its WPF DataContext through ISeViewBase explicitly.
 */
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.View
{
    public class SeViewBase : UserControl, ISeViewBase
    {
        object ISeViewBase.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }
    }
}
