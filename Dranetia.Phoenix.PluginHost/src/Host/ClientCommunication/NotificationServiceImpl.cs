/*
 * Serves server-streaming notification calls. Each Push method takes one observable from the
 * calling plugin's model and forwards its items into the gRPC response stream until the call ends.
 * PushItemsIntoStream does the forwarding for all of them. Items are delivered on the injected
 * scheduler and written one at a time. The call's Task finishes when the source completes, a write
 * fails, or the client cancels. The subscription and the cancellation registration are disposed in
 * every one of those cases.
 */
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using static Dranetia.Phoenix.PluginHost.IPC.Services.NotificationService;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public class NotificationServiceImpl : HostServiceBase, INotificationService
    {
        /// <summary>
        /// Every forwarded item passes through this scheduler before it is written, so the
        /// observable's own threads never perform the write.
        /// </summary>
        private readonly IScheduler _scheduler;

        public NotificationServiceImpl(IPluginPairContainer pairContainer, IScheduler scheduler, ILogger logger) : base(pairContainer, logger)
            => _scheduler = scheduler;

        public Task PushDataSourceRemoved(Request request, IServerStreamWriter<DataSource> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).DataSourcesRemoved, context.CancellationToken);

        public Task PushDataSourceShown(Request request, IServerStreamWriter<DataSource> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).DataSourcesShown, context.CancellationToken);

        public Task PushDataSourceStates(Request request, IServerStreamWriter<DataSourceState> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).PlaybackState, context.CancellationToken);

        /// <summary>
        /// Only the fact that a change happened is streamed. The change payload is replaced by an
        /// empty None message.
        /// </summary>
        public Task PushDimensionChanges(Request request, IServerStreamWriter<None> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).DimensionChange.Select(p => new None()), context.CancellationToken);

        public Task PushJoystickInput(Request request, IServerStreamWriter<JoystickInput> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).JoystickInput, context.CancellationToken);

        public Task PushThumbnailNotifications(Request request, IServerStreamWriter<Switch> responseStream, ServerCallContext context)
        {
            // Each boolean preference value is wrapped in a Switch message whose IsOn carries the
            // value.
            var enable = GetPlugin(context).ThumbnailPreferenceEnabled.Select(p => new Switch() { IsOn = p });
            return PushItemsIntoStream(responseStream, enable, context.CancellationToken);
        }

        public Task PushVideoViewDigitalPtzInfo(Request request, IServerStreamWriter<VideoViewDigitalPtzInfo> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).VideoViewDigitalPtzInfo, context.CancellationToken);

        public Task PushVideoViewStreamAspectRatio(Request request, IServerStreamWriter<VideoViewStreamAspectRatio> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).VideoViewStreamAspectRatio, context.CancellationToken);

        public Task PushVideoViewWindow(Request request, IServerStreamWriter<VideoViewWindow> responseStream, ServerCallContext context)
            => PushItemsIntoStream(responseStream, GetPlugin(context).VideoViewWindow, context.CancellationToken);

        private async Task PushItemsIntoStream<T>(IServerStreamWriter<T> responseStream, IObservable<T> observable, CancellationToken token)
        {
            // The streaming call stays open until this source is completed. This happens on source
            // completion or a write error, and it is cancelled by the token.
            var finished = new TaskCompletionSource<Unit>();

            var subscription = observable
                .ObserveOn(_scheduler)
                .Subscribe(p =>
                           {
                               try
                               {
                                   // Waiting synchronously holds the scheduler until the write
                                   // finishes, so at most one write is outstanding. gRPC stream
                                   // writers do not allow overlapping writes.
                                   responseStream.WriteAsync(p).Wait();
                               }
                               catch (Exception ex)
                               {
                                   Logger.Warn("Error writing to stream: " + ex.Message);
                                   // A failed write, such as one to a disconnected client, ends
                                   // the call quietly instead of faulting it.
                                   finished.TrySetResult(Unit.Default);
                               }
                           },
                           () => finished.TrySetResult(Unit.Default)
                );

            // Cancelling the call token cancels the completion source, which unblocks the await
            // below.
            var registration = token.Register(() => finished.TrySetCanceled());

            try
            {
                // When the completion source is cancelled, or the token is already cancelled
                // before Task.Run starts, a TaskCanceledException is raised here. It is swallowed,
                // so cancellation ends the call normally.
                await Task.Run(() => finished.Task, token);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                // Disposing stops further writes to a stream whose call has ended.
                subscription.Dispose();
                registration.Dispose();
            }
        }
    }
}
