using System.Windows;
using System.Windows.Controls.Primitives;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// Toggle button whose template shows a popup while checked; PopupPlacement and
    /// CustomPopupPlacementCallback are handed to that popup.
    /// </summary>
    public class BasePopupButton : ToggleButton
    {
        /// <summary>
        /// Defaults to Bottom, so the popup opens below the button unless set otherwise.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty = DependencyProperty.Register(
            "PopupPlacement", typeof(PlacementMode), typeof(BasePopupButton),
            new FrameworkPropertyMetadata(PlacementMode.Bottom));

        /// <summary>
        /// A WPF popup uses this callback only when its placement is Custom. It defaults to null.
        /// </summary>
        public static readonly DependencyProperty CustomPopupPlacementCallbackProperty = DependencyProperty.Register(
            "CustomPopupPlacementCallback", typeof(CustomPopupPlacementCallback), typeof(BasePopupButton),
            new FrameworkPropertyMetadata(null));

        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode) GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }

        /// <summary>
        /// The callback is only stored here; the template passes it on to the popup.
        /// </summary>
        public CustomPopupPlacementCallback CustomPopupPlacementCallback
        {
            get { return (CustomPopupPlacementCallback) GetValue(CustomPopupPlacementCallbackProperty); }
            set { SetValue(CustomPopupPlacementCallbackProperty, value); }
        }
    }
}
