using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    /// <summary>
    /// Joystick input is only stored when it arrives; a timer on the UI scheduler sends it at most
    /// once per MAX_SEND_FREQUENCY, and repeats of the last sent velocity are dropped.
    /// </summary>
    public class ImmersiveJoystickComponent : PtzComponentBase, IJoystickComponent
    {
        public static readonly TimeSpan MAX_SEND_FREQUENCY = TimeSpan.FromMilliseconds(150);

        private readonly System.Reactive.Concurrency.IScheduler _scheduler;

        private IDisposable _readTimerSubscription = Disposable.Empty;

        private ImmersivePtzAdapter _ptzAdapter;

        private PtzVelocity _lastSentVelocity;
        private Tuple<int, int, int> _lastReceivedJoystickData;
        private bool _isPtzing;
        
        public ImmersiveJoystickComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId, ISchedulerFactory schedulerFactory)
            : base(ptzAdapterProvider, cellId)
        {
            _scheduler = schedulerFactory.GetUIScheduler();

            // The adapter is fetched in the background so its Connected and Disconnected handlers
            // are in place before the first connect; the timer only starts on Connected.
            GetPtzAdapter().RunAsync();
        }

        private async Task<ImmersivePtzAdapter> GetPtzAdapter()
        {
            // Handlers are subscribed only on first retrieval, so later calls never attach them
            // twice.
            if (_ptzAdapter == null)
            {
                var adapter = await _ptzAdapterProvider.GetPtzAdapter();

                _ptzAdapter = (ImmersivePtzAdapter)adapter;

                _ptzAdapter.Connected += _ptzAdapter_Connected;
                _ptzAdapter.Disconnected += _ptzAdapter_Disconnected;
            }

            return _ptzAdapter;
        }

        public VideoRotation Rotation { get; set; }

        /// <summary>
        /// Only x, y and z are kept; u is ignored. Nothing is sent here, the next DoPtz tick reads
        /// the latest value.
        /// </summary>
        public Task HandleJoystickData(int x, int y, int z, int u)
        {
            _lastReceivedJoystickData = Tuple.Create(x, y, z);

            return Task.CompletedTask;
        }

        public async void HandleRemotePtzChangesAsync(int? x, int? y, int? z)
        {
            // A missing axis keeps its last received value, or 0 if nothing has been received, so
            // a remote update for one axis leaves the others moving.
            int xValue = x ?? _lastReceivedJoystickData?.Item1 ?? 0;
            int yValue = y ?? _lastReceivedJoystickData?.Item2 ?? 0;
            int zValue = z ?? _lastReceivedJoystickData?.Item3 ?? 0;

            await HandleJoystickData(xValue, yValue, zValue, 0);

            await DoPtz();

            //if joystick is going to provide a bogus 0 value for velocity, that was going to stay in the queue forever and prevent us from sending the updated value because it is comparing the new debounced value to the value we sent
            //  If the joystick provides a bogus 0 value BEFORE we actually get the PTZ data, we have to wait until that value is out of the queue (after at least 1 item type has gone through the queue) then send it again explicitly to clear the bogus value
            if (xValue == 0 && yValue == 0 && zValue == 0)
            {
                // Milliseconds is only the millisecond part of the TimeSpan, which is 150 here; it
                // would stop matching the full interval if MAX_SEND_FREQUENCY reached one second
                // or more.
                await Task.Delay(MAX_SEND_FREQUENCY.Milliseconds); //so it gets past the send/receive debounce: actual send/receive period is MAX_SEND_FREQUENCY plus local debounce in HandleJoystickData

                await HandleJoystickData(0, 0, 0, 0);
                await DoPtz();
            }

        }
        
        private void _ptzAdapter_Connected(object sender, EventArgs e)
        {
            // Any earlier timer is disposed first so a reconnect never leaves two timers sending.
            _readTimerSubscription.Dispose();
            _readTimerSubscription = Observable.Interval(MAX_SEND_FREQUENCY, _scheduler).Subscribe(_ => DoPtz().RunAsync());
        }

        private void _ptzAdapter_Disconnected(object sender, EventArgs e)
        {
            _readTimerSubscription.Dispose();

            // Clearing the stored data makes DoPtz return at once until new joystick input
            // arrives.
            _lastReceivedJoystickData = null;
        }

        private async Task DoPtz()
        {
            // The flag stops overlapping sends when a timer tick and a remote change run together;
            // a skipped call is not queued and only the next tick sends.
            if (_isPtzing || _lastReceivedJoystickData == null)
            {
                return;
            }

            _isPtzing = true;

            try
            {
                var x = _lastReceivedJoystickData.Item1;
                var y = _lastReceivedJoystickData.Item2;
                var z = _lastReceivedJoystickData.Item3;

                var ptzAdapter = await GetPtzAdapter();

                var velocityToSend = new PtzVelocity(ptzAdapter.Limits, x, y, z);

                var velocityDif = velocityToSend.CompareToOther(_lastSentVelocity);

                var lastVelocityWasZero = _lastSentVelocity != null && _lastSentVelocity.IsZero();

                if (velocityToSend.IsZero() && lastVelocityWasZero || (!velocityToSend.IsZero() && velocityDif == VelocityComparisonResult.IsEqual))
                    //if we are sending a zero but our last one was too OR if we are sending something not zero but it's the same value as the last
                    //                    requests sent halfway through being sent could cause us to still have an empty last sent velocity with a non-zero last received joystick data.  This check is resilient to that.
                    return;

                await PerformPtzActionAndRespondToException(
                    () => ptzAdapter.PTZ(velocityToSend.VelocityX, velocityToSend.VelocityY, velocityToSend.VelocityZ),
                    ErrorConditions);

                // This is recorded only after the adapter call returns, so a send that throws is
                // compared against the previous velocity and tried again on the next tick.
                _lastSentVelocity = velocityToSend;
            }
            finally
            {
                _isPtzing = false;
            }
        }
    }
}
