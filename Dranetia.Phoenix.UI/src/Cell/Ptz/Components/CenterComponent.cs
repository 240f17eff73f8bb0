/*
 * Sends click-to-center requests for one cell to the PTZ adapter. Initialize copies the adapter's
 * click-to-center flag once, and Center fetches the cached adapter on each call and sends it the
 * point along with the stored Rotation.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class CenterComponent : PtzComponentBase, ICenterComponent
    {
        public CenterComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId) : base(ptzAdapterProvider, cellId) { }

        public bool IsClickToCenterAvailable { get; private set; }

        public VideoRotation Rotation { get; set;}

        public void Initialize(IPtzAdapter ptzAdapter)
        {
            IsClickToCenterAvailable = ptzAdapter.IsClickToCenterAvailable;
        }

        /// <summary>
        /// The adapter lookup runs inside the wrapped action, so a failure while fetching it takes
        /// the same base-class exception path as the center call. A null adapter ends the call
        /// without sending anything.
        /// </summary>
        public virtual Task Center(System.Windows.Point pointPercents, CenterOnPointMode mode = default(CenterOnPointMode), Action displayIndicatorAction = null)
        {
            return PerformPtzActionAndRespondToException(async () => 
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptzAdapter == null)
                {
                    return;
                }
                // Rotation is passed as its enum's integer value.
                await ptzAdapter.Center(pointPercents, (int) Rotation, mode, displayIndicatorAction);
            });
        }
    }
}
