namespace Dranetia.Phoenix.UI.Util.Joystick
{
    /// <summary>
    /// A view that takes the joystick's input while it is set on the joystick manager, instead
    /// of the selected cell.
    /// </summary>
    public interface IJoystickListener
    {
    }
}
