/*
 * Serves a plugin's lifecycle calls. The calling plugin is identified through the call context via
 * the base-class lookups. Each start report becomes a PluginStartUp that is replayed to observers.
 * A closing call triggers the assistant's shutdown. An error report is raised as an error event on
 * the plugin model. Every handler is wrapped in SimpleResponse, so exceptions come back as failed
 * Responses and are not thrown to the caller.
 */
using Grpc.Core;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using static Dranetia.Phoenix.PluginHost.IPC.Services.LifeCycleService;
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.PluginHost;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public class LifeCycleServiceImpl : HostServiceBase, ILifeCycleService, IObservable<PluginStartUp>
    {
        private readonly ILogger _logger;
        private readonly ReplaySubject<PluginStartUp> _startUps;

        /// <summary>
        /// A subscriber that attaches late still receives the startups published during the last
        /// two minutes. Older ones are dropped.
        /// </summary>
        private static readonly TimeSpan MAX_TIME_TO_REMEMBER_STARTUPS = TimeSpan.FromMinutes(2);

        public LifeCycleServiceImpl(IPluginPairContainer pairContainer, ILogger logger) : base(pairContainer, logger)
        {
            _logger = logger;
            _startUps = new ReplaySubject<PluginStartUp>(MAX_TIME_TO_REMEMBER_STARTUPS);
        }

        public Task<Response> OnPluginStarted(OnPluginStartedRequest request, ServerCallContext context)
        {
            var id = GetID(context);

            var port = request.ClientPort;

            _logger.Debug($"Plugin {id} started and is listening on {port}.");

            // Observers run synchronously inside OnNext here, so an exception they throw is
            // reported to the plugin as a failed Response.
            return SimpleResponse(() => _startUps.OnNext(new PluginStartUp(id, port)));
        }

        public Task<Response> OnClosing(Request request, ServerCallContext context)
        {
            _logger.Debug($"Plugin {GetID(context)} is closing.");
            return SimpleResponse(() => GetAssistant(context).ShutPluginDown());
        }

        public Task<Response> OnError(OnErrorRequest request, ServerCallContext context)
        {
            _logger.Debug($"{request.Error}.");
            return SimpleResponse(() =>
            {
                var message = request.Error.Message;
                // Only the remote stack trace text crosses the wire, so it becomes the message of
                // a local Exception and the remote exception type is lost.
                var error = new Exception(request.Error.StackTrace);
                GetPlugin(context).FireError(new PluginErrorEventArgs(message, error));
            });
        }

        public IDisposable Subscribe(IObserver<PluginStartUp> observer) => _startUps.Subscribe(observer);
    }
}
