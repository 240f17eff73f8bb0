/*
 * Keeps a popup positioned by a chosen horizontal and vertical rule relative to its target. It
 * works either on a BasePopupButton or directly on a Popup. Setup runs on attach and again
 * whenever either placement property changes. It installs a placement mode and a callback on the
 * attached object. When WPF later positions the popup, it calls CalculatePopupPlacement, which
 * combines the vertical and horizontal offset helpers into a single placement point.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;
using Dranetia.Phoenix.Common.Components.Buttons;

namespace Dranetia.Phoenix.UI.Core.Behaviors
{
    /// <summary>
    /// Behavior for a popup button that allows the popup to be placed in 
    /// a specific horizontal and vertical placement relative to the
    /// popup and target sizes. So if you attach this Behavior to a
    /// popup button, you can specify all of the placement combinations
    /// listed below:
    ///   Horizontal Placements:
    ///     Left, Center, Right, LeftAligned, or RightAligned
    ///   Vertical Placements:
    ///     Top, Center, or Bottom
    /// 
    /// e.g.)
    ///   <dsButton:Button Height="20" Width="20" CornerRadius="10" AttachedPopup="{Binding ArtifactNameEditPopup}" 
    ///                        Image="{StaticResource ButtonPlusImage}" Command="{Binding NameArtifactCommand}">
    ///       <interactivity:Interaction.Behaviors>
    ///           <core:CustomPopupPlacementBehavior HorizontalPlacement="LeftAligned"
    ///                                         VerticalPlacement="Bottom" />
    ///       </interactivity:Interaction.Behaviors>
    ///   </dsButton:Button>
    /// </summary>
    public class CustomPopupPlacementBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Extra X shift added to WPF's offset.X before the horizontal rule is applied. It is read
        /// on every placement, so a change takes effect the next time the popup opens, but only in
        /// Custom mode, because the built-in Bottom mode never calls the callback.
        /// </summary>
        public double HorizontalOffset { get; set; }

        public CustomPopupPlacementBehavior()
        {
            HorizontalOffset = 0.0;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            Setup();
        }

        /// <summary>
        /// Chooses between a custom callback and a built-in mode, then writes both onto whichever
        /// supported control is attached; the callback is nulled in built-in mode.
        /// </summary>
        private void Setup()
        {
            PlacementMode popupPlacement = PlacementMode.Custom;
            CustomPopupPlacementCallback customPopupPlacementCallback = CalculatePopupPlacement;
            // LeftAligned plus Bottom matches WPF's own Bottom placement, which puts the popup
            // below the target with the left edges aligned, so no callback is needed. Since these
            // are also the property defaults, a behavior with no placements set uses this path.
            if (HorizontalPlacement == PopupHorizontalPlacement.LeftAligned &&
                VerticalPlacement == PopupVerticalPlacement.Bottom)
            {
                popupPlacement = PlacementMode.Bottom;
                customPopupPlacementCallback = null;
            }

            // When the property-changed callback fires before attachment, AssociatedObject is
            // still null, so neither branch matches and Setup does nothing.
            if (AssociatedObject is BasePopupButton)
            {
                var attachedButton = AssociatedObject as BasePopupButton;
                attachedButton.PopupPlacement = popupPlacement;
                attachedButton.CustomPopupPlacementCallback = customPopupPlacementCallback;
            }
            else if (AssociatedObject is Popup)
            {
                var attachedPopup = AssociatedObject as Popup;
                attachedPopup.Placement = popupPlacement;
                attachedPopup.CustomPopupPlacementCallback = customPopupPlacementCallback;
            }
        }

        /// <summary>
        /// WPF invokes this with the measured popup and target sizes. Example: Center/Bottom with
        /// target 100x20, popup 40x30, offset (0,0) and HorizontalOffset 0 yields the point (30,
        /// 20). A single candidate is returned, and the Horizontal primary axis tells WPF which
        /// axis to move along first if the popup doesn't fit.
        /// </summary>
        protected virtual CustomPopupPlacement[] CalculatePopupPlacement( Size popupSize, Size targetSize, Point offset )
        {
            var verticalOffset = GetVerticalOffset( VerticalPlacement, popupSize.Height, targetSize.Height,
                offset.Y );
            var horizontalOffset = GetHorizontalOffset( HorizontalPlacement, popupSize.Width, targetSize.Width,
                offset.X + HorizontalOffset );

            var placement = new CustomPopupPlacement( new Point( horizontalOffset, verticalOffset ),
                PopupPrimaryAxis.Horizontal );
            var placements = new[] { placement };

            return placements;
        }

        /// <summary>
        /// Starts from the incoming X and shifts it by the rule. With target width 100 and popup
        /// width 40: Left gives -40, Center gives 30, Right gives 100, RightAligned gives 60 and
        /// LeftAligned gives 0.
        /// </summary>
        private double GetHorizontalOffset( PopupHorizontalPlacement horizontalPlacement, double popupWidth,
            double targetWidth, double offsetWidth )
        {
            double horizontalOffset = offsetWidth;
            switch (horizontalPlacement)
            {
                case PopupHorizontalPlacement.Left:
                    horizontalOffset += -popupWidth;
                    break;
                case PopupHorizontalPlacement.Center:
                    horizontalOffset += (targetWidth / 2.0) - (popupWidth / 2.0);
                    break;
                case PopupHorizontalPlacement.Right:
                    horizontalOffset += targetWidth;
                    break;
                case PopupHorizontalPlacement.LeftAligned:
                    // Left edges line up: X stays at the offset.
                    break;
                case PopupHorizontalPlacement.RightAligned:
                    horizontalOffset += targetWidth - popupWidth;
                    break;
                // Reached only for a value outside the declared enum members, for example one cast
                // from an integer.
                default:
                    throw new Exception( "Invalid Horizontal Placement" );
            }
            return horizontalOffset;
        }

        /// <summary>
        /// Same scheme on Y. With target height 20 and popup height 30: Top gives -30, Center gives
        /// -5 and Bottom gives 20.
        /// </summary>
        private double GetVerticalOffset( PopupVerticalPlacement verticalPlacement, double popupHeight, double targetHeight, double offsetHeight )
        {
            double verticalOffset = offsetHeight;
            switch (verticalPlacement)
            {
                case PopupVerticalPlacement.Top:
                    verticalOffset += -popupHeight;
                    break;
                case PopupVerticalPlacement.Center:
                    verticalOffset += (targetHeight / 2.0) - (popupHeight / 2.0);
                    break;
                case PopupVerticalPlacement.Bottom:
                    verticalOffset += targetHeight;
                    break;
                default:
                    throw new Exception( "Invalid Vertical Placement" );
            }
            return verticalOffset;
        }

        /// <summary>
        /// The attached properties are read off the behavior object itself, not off the control it
        /// is attached to.
        /// </summary>
        private PopupHorizontalPlacement HorizontalPlacement => GetHorizontalPlacement(this);

        private PopupVerticalPlacement VerticalPlacement => GetVerticalPlacement( this );
        
        public static PopupHorizontalPlacement GetHorizontalPlacement(DependencyObject obj)
        {
            return (PopupHorizontalPlacement)obj.GetValue(HorizontalPlacementProperty);
        }

        public static void SetHorizontalPlacement(DependencyObject obj, PopupHorizontalPlacement value)
        {
            obj.SetValue(HorizontalPlacementProperty, value);
        }

        public static PopupVerticalPlacement GetVerticalPlacement(DependencyObject obj)
        {
            return (PopupVerticalPlacement)obj.GetValue(VerticalPlacementProperty);
        }

        public static void SetVerticalPlacement(DependencyObject obj, PopupVerticalPlacement value)
        {
            obj.SetValue(VerticalPlacementProperty, value);
        }

        /// <summary>
        /// Shared change handler for both placement properties; it re-runs Setup so the mode and
        /// callback match the new combination.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var customPopupPlacementBehavior = d as CustomPopupPlacementBehavior;
            customPopupPlacementBehavior?.Setup();
        }

        /// <summary>
        /// Defaults are LeftAligned and Bottom, the combination Setup maps to the built-in mode.
        /// </summary>
        public static readonly DependencyProperty HorizontalPlacementProperty =
          DependencyProperty.RegisterAttached("HorizontalPlacement", typeof(PopupHorizontalPlacement), typeof(CustomPopupPlacementBehavior), new FrameworkPropertyMetadata(PopupHorizontalPlacement.LeftAligned, DependencyPropertyChanged));

        public static readonly DependencyProperty VerticalPlacementProperty =
            DependencyProperty.RegisterAttached("VerticalPlacement", typeof(PopupVerticalPlacement), typeof(CustomPopupPlacementBehavior), new FrameworkPropertyMetadata(PopupVerticalPlacement.Bottom, DependencyPropertyChanged));
    }
}
