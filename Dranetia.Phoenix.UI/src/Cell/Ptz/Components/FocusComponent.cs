/*
 * Drives continuous focus for one cell. FocusIn, FocusOut and Stop each map to a fixed velocity
 * and share one private path, which fetches the cached adapter and sends the velocity through the
 * base class's exception-handling wrapper.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class FocusComponent : PtzComponentBase, IFocusComponent
    {
        /// <summary>
        /// The sign carries the direction: 1 focuses in, -1 focuses out and 0 stops.
        /// </summary>
        private const int FOCUS_IN_VELOCITY = 1;
        private const int FOCUS_OUT_VELOCITY = -1;
        private const int FOCUS_STOP_VELOCITY = 0;

        public FocusComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId) : base(ptzAdapterProvider, cellId) { }
        
        public Task FocusIn()
        {
            return Focus(FOCUS_IN_VELOCITY);
        }

        public Task FocusOut()
        {
            return Focus(FOCUS_OUT_VELOCITY);
        }

        public Task Stop()
        {
            return Focus(FOCUS_STOP_VELOCITY);
        }

        /// <summary>
        /// If the cache holds no adapter, the call returns without sending anything. The lookup
        /// sits outside the wrapper, and the first Focus argument is always null.
        /// </summary>
        private async Task Focus(int? focusVelocity)
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return;
            }
            await PerformPtzActionAndRespondToException(() => ptzAdapter.Focus(null, focusVelocity));
        }
    }
}
