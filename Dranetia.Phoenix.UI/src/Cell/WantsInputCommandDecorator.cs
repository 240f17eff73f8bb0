/*
 * Wraps an async command so that each execution first tells the cell's joystick and keyboard
 * helper that input is wanted, then runs the wrapped command with the same parameter.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.UI.Cell.Helpers;

namespace Dranetia.Phoenix.UI.Cell
{
    public class WantsInputCommandDecorator<T> : AsyncDelegateCommand<T>
    {
        private readonly ICellJoystickKeyboardHelper _cellJoystickKeyboardHelper;

        public WantsInputCommandDecorator(IAsyncCommand<T> decoratedCommand, ICellJoystickKeyboardHelper cellJoystickKeyboardHelper) : base(p => decoratedCommand.ExecuteAsync(p))
        {
            _cellJoystickKeyboardHelper = cellJoystickKeyboardHelper;
        }

        public override Task ExecuteAsync(object parameter)
        {
            // Set before delegating, so the flag is already in place while the wrapped command
            // runs.
            _cellJoystickKeyboardHelper.SetWantsJoystickOrKeyboardInput(true);
            return base.ExecuteAsync(parameter);
        }
    }
}
