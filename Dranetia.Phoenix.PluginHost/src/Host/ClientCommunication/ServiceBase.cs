/*
 * Base for the host's gRPC service implementations. It turns delegate outcomes into Response
 * messages so that exceptions are logged and returned to the caller as failures instead of
 * propagating.
 */
using Google.Protobuf;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public abstract class ServiceBase
    {
        private readonly ILogger _logger;

        protected ILogger Logger => _logger;

        public ServiceBase(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The returned task is always already completed. On failure, the message text joined with
        /// the stack trace by a colon is returned.
        /// </summary>
        protected Task<Response> SimpleResponse(Action thing)
        {
            try
            {
                thing();
                return new Response().Success();
            }
            catch (Exception ex)
            {
                _logger.Exception(ex);
                return new Response().Failure(ex.Message + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// In the asynchronous form, a failure reports only the exception message, without the
        /// stack trace. The Result calls do not block, because Success and Failure return completed
        /// tasks.
        /// </summary>
        protected async Task<Response> SimpleResponse(Func<Task> thing)
        {
            try
            {
                await thing();
                return new Response().Success().Result;
            }
            catch (Exception ex)
            {
                _logger.Exception(ex);
                return new Response().Failure(ex.Message).Result;
            }
        }

        /// <summary>
        /// Creates the reply message T and lets the delegate fill it.
        /// </summary>
        protected Task<T> CompositeResponse<T>(Action<T> thing) where T : IMessage<T>, new()
        {
            var compositeResponse = new T();
            // The Response property is bound at runtime through dynamic. A T without a settable
            // Response property fails here with a runtime binder error rather than at compile
            // time.
            dynamic localResponse = compositeResponse;
            // The delegate's outcome is recorded in the reply's Response. Whatever fields it
            // filled before an exception remain set, and the task still completes successfully.
            localResponse.Response = SimpleResponse(() => thing(compositeResponse)).Result;
            return Task.FromResult(compositeResponse);
        }
    }
}
