/*
 * Zoom for immersive cells. Continuous zoom uses the base component with a fixed velocity and a
 * one-second update tick, while zooming on a point goes straight to the immersive operations.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Ptz;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class ImmersiveZoomComponent : ZoomComponent
    {
        private readonly IImmersivePtzOperations _operations;

        public static readonly TimeSpan UPDATE_ZOOM_TICK = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Supplied to the base class through the ContinuousZoomVelocity override.
        /// </summary>
        public static readonly int CONTINUOUS_ZOOM_VELOCITY = 250;

        public ImmersiveZoomComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, ISchedulerFactory schedulerFactory,
        IHaveTucsonController tucsonControllerSource, ImmersivePtzOperationsFactory operationsFactory) : base(ptzAdapterProvider, cellId, schedulerFactory)
        {
            _operations = operationsFactory.Get(tucsonControllerSource);
        }

        protected override int ContinuousZoomVelocity => CONTINUOUS_ZOOM_VELOCITY;
        protected override TimeSpan ZoomUpdateInterval => UPDATE_ZOOM_TICK;

        /// <summary>
        /// The duration argument is not used here. The point in percent is handed to the
        /// operations, and any failure goes through the base component's exception handling.
        /// </summary>
        public override Task ZoomInOnPoint(Point pointPercents, TimeSpan duration)
        {
            return PerformPtzActionAndRespondToException(() => _operations.ZoomInOnPoint(pointPercents));
        }

        public override Task ZoomOutOnPoint(Point pointPercents, TimeSpan duration)
        {
            return PerformPtzActionAndRespondToException(() => _operations.ZoomOutOnPoint(pointPercents));
        }

    }
}
