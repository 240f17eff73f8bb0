using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell.Controls
{
    /// <summary>
    /// A Control for displaying information about an error in a video cell
    /// </summary>
    public class CellErrorControl : ContentControl
    {
        /// <summary>
        /// Ties the control to its theme style keyed by this type; without it the base
        /// ContentControl style is used and the error template never applies.
        /// </summary>
        static CellErrorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CellErrorControl),
                new FrameworkPropertyMetadata(typeof(CellErrorControl))
                );
        }
    }
}
