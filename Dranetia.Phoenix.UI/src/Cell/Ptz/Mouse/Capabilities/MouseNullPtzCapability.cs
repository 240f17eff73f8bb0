/*
 * Adds nothing to BaseMousePtzCapability; every member keeps the base behaviour.
 */
namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse.Capabilities
{
    public class MouseNullPtzCapability : BaseMousePtzCapability
    {
        public MouseNullPtzCapability(ICanMousePtz mousePtzAble)
            : base(mousePtzAble)
        {
        }
    }
}
