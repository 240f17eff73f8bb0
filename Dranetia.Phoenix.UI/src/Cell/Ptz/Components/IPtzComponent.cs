using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    /// <summary>
    /// Shared by PTZ subcomponents: an event after each command is sent, and the current error
    /// conditions.
    /// </summary>
    public interface IPtzComponent
    {
        /// <summary>
        /// Event that is fired when a ptz command is sent to the underlying ptz controller.
        /// </summary>
        event EventHandler CommandExecuted;

        /// <summary>
        /// Error conditions found while running commands, for display to the user.
        /// </summary>
        IList<PtzErrorCondition> ErrorConditions { get; }
    }
}
