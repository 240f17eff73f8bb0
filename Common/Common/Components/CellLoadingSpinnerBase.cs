using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// The spinner a cell shows while its content loads; IsSpinning starts and stops it.
    /// </summary>
    public class CellLoadingSpinnerBase : Control
    {
        public static readonly DependencyProperty IsSpinningProperty = DependencyProperty.Register(
            nameof(IsSpinning),
            typeof(bool),
            typeof(CellLoadingSpinnerBase),
            new FrameworkPropertyMetadata(false));

        public bool IsSpinning
        {
            get => (bool)GetValue(IsSpinningProperty);
            set => SetValue(IsSpinningProperty, value);
        }
    }
}
