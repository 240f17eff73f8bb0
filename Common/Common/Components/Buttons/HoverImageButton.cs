using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Components.Buttons
{
    /// <summary>
    /// A button drawn as an image that changes when the mouse is over it.
    /// </summary>
    public class HoverImageButton : Button
    {
        public static readonly DependencyProperty NormalBackgroundProperty = DependencyProperty.Register(
            "NormalBackground", typeof(Brush), typeof(HoverImageButton), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty HoverBackgroundProperty = DependencyProperty.Register(
            "HoverBackground", typeof(Brush), typeof(HoverImageButton), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register(
            "PressedBackground", typeof(Brush), typeof(HoverImageButton), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The image shown while the mouse is away.
        /// </summary>
        public Brush NormalBackground
        {
            get { return (Brush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }

        /// <summary>
        /// The image shown while the mouse is over the button.
        /// </summary>
        public Brush HoverBackground
        {
            get { return (Brush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        /// <summary>
        /// The image shown while the button is pressed.
        /// </summary>
        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }
    }
}
