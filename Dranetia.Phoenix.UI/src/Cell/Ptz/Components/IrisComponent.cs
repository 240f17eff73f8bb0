/*
 * Drives continuous iris movement for one cell. Open, Close and Stop map to velocities 1, -1 and 0
 * and share one private path, which fetches the cached adapter and hands the command to the base
 * class's exception-handling wrapper.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class IrisComponent : PtzComponentBase, IIrisComponent
    {
        private const int IRIS_OPEN_VELOCITY = 1;
        private const int IRIS_CLOSE_VELOCITY = -1;
        private const int IRIS_STOP_VELOCITY = 0;

        public IrisComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId) : base(ptzAdapterProvider, cellId) { }
        
        public Task Open()
        {
            return Iris(irisVelocity: IRIS_OPEN_VELOCITY);
        }

        public Task Close()
        {
            return Iris(irisVelocity: IRIS_CLOSE_VELOCITY);
        }

        public Task Stop()
        {
            return Iris(irisVelocity: IRIS_STOP_VELOCITY);
        }

        /// <summary>
        /// The public methods set only irisVelocity, so irisAbsolute reaches the adapter as null. A
        /// missing cached adapter ends the call without a command, and the lookup runs outside the
        /// wrapper.
        /// </summary>
        private async Task Iris(int? irisAbsolute = null, int? irisVelocity = null)
        {
            var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return;
            }
            await PerformPtzActionAndRespondToException(() => ptzAdapter.Iris(irisAbsolute, irisVelocity));
        }
    }
}
