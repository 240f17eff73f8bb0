using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Sequences and executes playback requests.
    /// </summary>
    /// <remarks>
    /// Requests will execute sequentially in the order received. Each
    /// request blocks thread execution unitl completed. A new request will
    /// cancel previous requests still in the sequence.
    /// </remarks>
    public class PlaybackRequestSequencer : IDisposable
    {
        /// <summary>
        /// Queue that sequences <see cref="IPlaybackRequest"/> objects. 
        /// </summary>
        private readonly Subject<Tuple<CancellationToken, IPlaybackRequest>> _requestQueue;

        /// <summary>
        /// Controls execution of sequenced <see cref="IPlaybackRequest"/> objects.
        /// </summary>
        private readonly IDisposable _subscription;

        /// <summary>
        /// Scheduler instance controlling execution of tasks.
        /// </summary>
        private readonly IDisposable _scheduler;

        /// <summary>
        /// Cancellation token used to cancel long running requests.
        /// </summary>
        private CancellationTokenSource _requestCancelationSource = new CancellationTokenSource();

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackRequestSequencer"/> class
        /// with a default scheduler.
        /// </summary>
        public PlaybackRequestSequencer()
            : this(new EventLoopScheduler(ThreadFactory))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackRequestSequencer"/> class
        /// with the scheduling mechanism specified.
        /// </summary>
        /// <param name="scheduler">Underlying mechanism for dispatching requests</param>
        public PlaybackRequestSequencer(IScheduler scheduler)
        {
            // Store disposable scheduler instance for later
            _scheduler = scheduler as IDisposable;

            // Create request queue and subscription
            _requestQueue = new Subject<Tuple<CancellationToken, IPlaybackRequest>>();
            // ObserveOn the scheduler moves request execution off the caller's thread. On the
            // default single-thread EventLoopScheduler, requests run one at a time in the order
            // they were queued.
            _subscription = _requestQueue.ObserveOn(scheduler).Subscribe(
                RunRequest,
                RequestQueueOnComplete);
        }

        /// <summary>
        /// Queues a playback comamnd for execution.
        /// </summary>
        /// <param name="request">Request details</param>
        public Task QueuePlaybackRequest(IPlaybackRequest request)
        {
            // Create new cancellation token
            var requestCancelationSource = new CancellationTokenSource();

            // Cancel any running tasks
            Cancel();

            // Store new token source and request object
            _requestCancelationSource = requestCancelationSource;
            _requestQueue.OnNext(Tuple.Create(requestCancelationSource.Token, request));

            // The returned task belongs to the request. When a request is skipped, it is up to the
            // request's OnCancelled to complete that task.
            return request.Task;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // OnCompleted triggers RequestQueueOnComplete on the scheduler, which disposes the
            // subscription and the scheduler after the queued work.
            Cancel();
            _requestQueue.OnCompleted();
        }

        /// <summary>
        /// Handler for when the observable sequence of requests has been completed.
        /// </summary>
        /// <remarks>
        /// Disposes the event subscription and the scheduler within.
        /// </remarks>
        private void RequestQueueOnComplete()
        {
            _subscription.Dispose();
            // Only a scheduler that implements IDisposable is disposed, so a scheduler passed in
            // from outside may not be.
            _scheduler?.Dispose();
        }

        /// <summary>
        /// Runs the provided request allowing for external cancelation.
        /// </summary>
        /// <param name="requestPair">Request to run with cancelation support</param>
        private void RunRequest(Tuple<CancellationToken, IPlaybackRequest> requestPair)
        {
            // Exceptions are logged and swallowed so that one failing request does not end the
            // subscription and stop all later requests.
            try
            {
                CancellationToken cancelToken = requestPair.Item1;
                IPlaybackRequest request = requestPair.Item2;

                // Check for early cancelation
                if (cancelToken.IsCancellationRequested)
                {
                    request.OnCancelled();
                    return;
                }

                // Block while running
                request.Run(cancelToken).Wait();
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
        }

        /// <summary>
        /// Cancels the currently running command.
        /// </summary>
        private void Cancel()
        {
            _requestCancelationSource.Cancel();
        }

        /// <summary>
        /// Factory method for tasks running in the scheduler.
        /// </summary>
        /// <param name="threadStart">Thread start delegate</param>
        /// <returns>Newly created thread instance</returns>
        private static Thread ThreadFactory(ThreadStart threadStart)
        {
            // A background thread does not keep the process alive at exit, and the name makes it
            // easy to identify when debugging.
            return new Thread(threadStart)
            {
                IsBackground = true,
                Name = nameof(PlaybackRequestSequencer)
            };
        }
    }
}
