/*
 * Stands in when a camera offers no focus control: every command completes at once without doing
 * anything, the CommandExecuted event never fires, and ErrorConditions is an empty list.
 */
using Dranetia.Phoenix.Interfaces.Ptz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullFocusComponent : IFocusComponent
    {
        public NullFocusComponent()
        {
            ErrorConditions = new List<PtzErrorCondition>();
        }

        public event EventHandler CommandExecuted
        {
            // Handlers are dropped rather than stored, so subscribers are never called.
            add { }
            remove { }
        }

        public IList<PtzErrorCondition> ErrorConditions { get; private set; }

        public Task FocusIn() => Task.FromResult(false);

        public Task FocusOut() => Task.FromResult(false);

        public Task Stop() => Task.FromResult(false);
    }
}
