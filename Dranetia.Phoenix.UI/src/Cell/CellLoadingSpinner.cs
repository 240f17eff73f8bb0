/*
 * Adds an overlay panel to the base cell loading spinner through a dependency property. The
 * template override only calls the base.
 */
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.UI.Tucson.Controls;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell
{
    public class CellLoadingSpinner : CellLoadingSpinnerBase
    {
        /// <summary>
        /// The default value is null, so the spinner has no overlay panel until one is bound or
        /// set.
        /// </summary>
        public static readonly DependencyProperty OverlayPanelProperty = DependencyProperty.Register(
            nameof(OverlayPanel),
            typeof(IOverlayPanel),
            typeof(CellLoadingSpinner),
            new FrameworkPropertyMetadata(null));

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public IOverlayPanel OverlayPanel
        {
            get => (IOverlayPanel)GetValue(OverlayPanelProperty);
            set => SetValue(OverlayPanelProperty, value);
        }
    }
}
