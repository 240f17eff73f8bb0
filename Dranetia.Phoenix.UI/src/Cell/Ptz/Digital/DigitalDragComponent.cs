/*
 * Turns a drag between two points, given as fractions of the visible crop area, into a single move
 * of the crop center. The offset is start minus end scaled by the crop size, so the window moves
 * against the drag and the content follows the pointer. Nothing is scheduled.
 */
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Windows;

using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public class DigitalDragComponent : DigitalComponentBase, IDragComponent {

        public DigitalDragComponent(
            DigitalPtzContext context,
            IScheduler scheduler,
            System.Guid parentCellId,
            DigitalZoomNotificationManager digitalZoomNotificationManager)
            : base(context, scheduler, parentCellId, digitalZoomNotificationManager) {
        }

        /// <summary>
        /// Example: start (0.6, 0.5), end (0.4, 0.5) and crop width 0.5 give offsetX = 0.2 × 0.5 =
        /// 0.1, so the center moves 0.1 to the right.
        /// </summary>
        public Task Drag(Point pointPercentagesStart, Point pointPercentagesEnd, bool slide) {
            double offsetX = pointPercentagesStart.X - pointPercentagesEnd.X;
            double offsetY = pointPercentagesStart.Y - pointPercentagesEnd.Y;

            double totalWidth = Context.ViewPort.CropBounds.Width;
            double totalHeight = Context.ViewPort.CropBounds.Height;

            offsetX *= totalWidth;
            offsetY *= totalHeight;
            return ChangeCenterBy(new Point(offsetX, offsetY));
        }

        /// <summary>
        /// The update's success is not reported; the returned task is complete either way.
        /// </summary>
        private Task ChangeCenterBy(Point pointPercentages) {
            Point center = GetCenter();
            center.Offset(pointPercentages.X, pointPercentages.Y);
            UpdateCropBounds(center);
            return Task.CompletedTask;
        }
    }

}
