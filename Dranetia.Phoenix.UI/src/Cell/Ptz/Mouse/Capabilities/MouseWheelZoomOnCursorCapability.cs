/*
 * Aims wheel zoom at the cursor, given as fractions of the cell size. It falls back to the view
 * centre when Ctrl is held or when the event source is not an input element.
 */
using System.Windows;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseWheelZoomOnCursorCapability : MouseWheelZoomCapability
    {
        public MouseWheelZoomOnCursorCapability(ICanMousePtz mousePtzAble)
            : base(mousePtzAble)
        {
        }

        private bool IsKeyboardModifierPressed => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        protected override Point GetCenterPoint(MouseWheelEventArgs eventArgs)
        {
            if(IsKeyboardModifierPressed)
            {
                return base.GetCenterPoint(eventArgs);
            }

            if(!(eventArgs.Source is IInputElement inputElement))
            {
                return DEFAULT_POINT;
            }

            var point = eventArgs.GetPosition(inputElement);
            var size = (MousePtzAble as Dranetia.Phoenix.Interfaces.Dimensions.IHaveSize).GetSize();
            // For example, a cursor at (320, 120) in a 640×480 cell gives (0.5, 0.25).
            var xRatio = point.X / size.Width;
            var yRatio = point.Y / size.Height;

            return new Point(xRatio, yRatio);
        }
    }
}
