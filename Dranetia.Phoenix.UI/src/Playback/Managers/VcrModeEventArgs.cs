using Dranetia.Phoenix.Common.Constants;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Event data for a VCR mode change; a handler can set TaskToAwait to delay further steps of
    /// the change.
    /// </summary>
    public class VcrModeEventArgs : EventArgs
    {
        public VcrModeEventArgs(VcrMode vcrMode)
        {
            VcrMode = vcrMode;
        }

        public VcrMode VcrMode { get; }

        /// <summary>
        /// Gets/sets the task to be awaited before allowing further
        /// actions to complete on the current mode change.
        /// </summary>
        public Task TaskToAwait { get; set; }
    }
}
