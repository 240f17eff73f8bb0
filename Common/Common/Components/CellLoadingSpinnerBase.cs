using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// The spinner a cell shows while its content loads.
    /// </summary>
    public class CellLoadingSpinnerBase : Control
    {
    }
}
