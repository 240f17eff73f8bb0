// Stand-in for WindowsInput (InputSimulator): the Windows virtual-key codes the client presses.
namespace WindowsInput.Native
{
    public enum VirtualKeyCode : ushort
    {
        TAB = 0x09,
        RETURN = 0x0D,
        SHIFT = 0x10,
        CONTROL = 0x11,
        LEFT = 0x25,
        UP = 0x26,
        RIGHT = 0x27,
        DOWN = 0x28
    }
}
