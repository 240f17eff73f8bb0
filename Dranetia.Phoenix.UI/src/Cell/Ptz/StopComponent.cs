/*
 * Stops a camera's pan, tilt and zoom, and optionally focus and iris, by sending a PTZ command
 * with zero values through the cached adapter. It then sends the same command again 35 ms later on
 * the supplied scheduler. The first stop goes through the base class's error handling with a
 * condition that shows a PTZ-unavailable notification for the cell. The second stop is
 * fire-and-forget and only logs HTTP or Serenity failures at debug level.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Notification;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Serenity.Exceptions;


namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public class StopComponent : PtzComponentBase
    {
        private readonly IScheduler _scheduler;
        /// <summary>
        /// Delay between the first stop and the repeated stop; shared by all instances.
        /// </summary>
        private static readonly TimeSpan SECOND_STOP_DELAY = TimeSpan.FromMilliseconds(35);

        public StopComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, IScheduler scheduler)
            : base(ptzAdapterProvider, cellId)
        {
            _scheduler = scheduler;
        }

        public async Task Stop(bool stopFocus, bool stopIris)
        {
            // The second stop is scheduled only after this task completes; if it faults, the await
            // throws and no second stop is scheduled.
            await StopAllVelocityMovement(stopFocus, stopIris).ConfigureAwait(false);

            //We need to send a second stop after a short, possibly serial, delay
            _scheduler.Schedule(SECOND_STOP_DELAY, () => AdditionalStop(stopFocus, stopIris).RunAsync());
        }

        private Task StopAllVelocityMovement(bool stopFocus, bool stopIris)
        {
            // A single condition with rethrow set to true; its handler ignores both of its
            // arguments and only posts the cell notification.
            var conditions = new List<PtzErrorCondition>
            {
                PtzErrorCondition.Create<Exception>((exception, shortCircuitStopTimers) =>
                {
		            Messenger.Default.Send(new DisplayCellNotificationMessage(PhoenixStrings.PtzUnavailable, CellId));
                }, true)
            };

            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache().ConfigureAwait(false);

                // Pan, tilt and zoom are always zero with null velocities; focus and closeIris are
                // 0 only when requested, e.g. Stop(true, false) sends focus 0 and closeIris null.
                await ptzAdapter.PTZ(pan: 0,
                             tilt: 0,
                             zoom: 0,
                             panVelocity: null,
                             tiltVelocity: null,
                             zoomVelocity: null,
                             openIris: null,
                             focus: stopFocus ? 0 : (int?)null,
                             focusClose: null,
                             closeIris: stopIris ? 0 : (int?)null).ConfigureAwait(false);
            }, conditions);
        }

        /// <summary>
        /// Runs detached from Stop's caller, so it must not let expected failures escape; it logs
        /// them instead.
        /// </summary>
        private async Task AdditionalStop(bool stopFocus, bool stopIris)
        {
            try
            {
                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterFromCache().ConfigureAwait(false);
                // Unlike the first stop, a null adapter is skipped silently with no notification.
                if (ptzAdapter != null)
                {
                    await ptzAdapter.PTZ(pan: 0,
                                tilt: 0,
                                zoom: 0,
                                panVelocity: null,
                                tiltVelocity: null,
                                zoomVelocity: null,
                                openIris: null,
                                focus: stopFocus ? 0 : (int?)null,
                                focusClose: null,
                                closeIris: stopIris ? 0 : (int?)null).ConfigureAwait(false);
                    Log.Debug("Additional Stop done");
                }
            }catch(HttpRequestException httpEx)
            {
                // Logged at debug level only; the user is not notified if the repeated stop fails.
                Log.DebugException("Additional Stop failed", httpEx);
            }
            catch (SerenityException serenityEx)
            {
                Log.DebugException("Additional Stop failed", serenityEx);
            }
        }
    }
}
