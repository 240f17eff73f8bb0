/*
 * Forwards drag gestures on an immersive video cell to immersive PTZ operations. The operations
 * object comes from a factory keyed by the cell's Tucson controller source. Each drag, given as
 * start and end points in percentages plus a slide flag, runs through the base class's
 * exception-handling wrapper.
 */
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using System;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class ImmersiveDragComponent : PtzComponentBase, IDragComponent
    {
        private readonly IImmersivePtzOperations _operations;

        public ImmersiveDragComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, IHaveTucsonController tucsonControllerSource, ImmersivePtzOperationsFactory operationsFactory)
            : base(ptzAdapterProvider, cellId)
        {
            // The operations are fetched once here, and every later Drag call reuses this
            // instance.
            _operations = operationsFactory.Get(tucsonControllerSource);
        }

        public Task Drag(Point pointPercentagesStart, Point pointPercentagesEnd, bool slide)
        {
            // The returned task comes from the base wrapper, so any error from the drag is handled
            // there rather than thrown straight to the caller.
            return PerformPtzActionAndRespondToException(() => _operations.Drag(pointPercentagesStart, pointPercentagesEnd, slide));
        }
    }
}
