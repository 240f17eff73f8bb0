/*
 * Digital component that adds nothing of its own and exposes the base crop-bound updates,
 * scheduling and Stop for one cell's viewport.
 */
using System.Reactive.Concurrency;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    internal class DigitalCropBoundsComponent : DigitalComponentBase {

        public DigitalCropBoundsComponent(DigitalPtzContext context, IScheduler scheduler, System.Guid parentCellId,
            DigitalZoomNotificationManager digitalZoomNotificationManager) : base(context, scheduler, parentCellId, digitalZoomNotificationManager) {
        }

    }

}
