// Stand-in for WindowsInput (InputSimulator): the entry point to the simulated devices.
namespace WindowsInput
{
    public interface IInputSimulator
    {
        IKeyboardSimulator Keyboard { get; }
    }
}
