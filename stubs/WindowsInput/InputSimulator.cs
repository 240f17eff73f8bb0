// Stand-in for WindowsInput (InputSimulator): the entry point to the simulated keyboard.
namespace WindowsInput
{
    public class InputSimulator : IInputSimulator
    {
        public InputSimulator()
        {
            Keyboard = new KeyboardSimulator(this);
        }

        public IKeyboardSimulator Keyboard { get; }
    }
}
