/*
 * Opens a fresh named-pipe channel factory for each call and passes the created proxy to the
 * caller's delegate. The factory is disposed once the delegate is done, or once its task completes
 * in the async version.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;

namespace Dranetia.Phoenix.Communication.Client
{
    public interface IServiceClientFactory<S>
    {
        T Run<T>(Func<S, T> func);
        Task<T> RunAsync<T>(Func<S, Task<T>> func);
    }

    public abstract class ServiceClientFactoryBase<S> : IServiceClientFactory<S>
    {
        protected abstract EndpointAddress _namedPipeEndpoint { get; }

        /// <summary>
        /// The factory is disposed as soon as func returns, so func must finish all proxy calls
        /// before returning and must not keep the proxy.
        /// </summary>
        public T Run<T>(Func<S, T> func)
        {
            using (ChannelFactory<S> pipeFactory = new ChannelFactory<S>(new NetNamedPipeBinding()))
            {
                S pipeProxy = pipeFactory.CreateChannel(_namedPipeEndpoint);
                return func(pipeProxy);
            }

        }
        public async Task<T> RunAsync<T>(Func<S, Task<T>> func)
        {
            using (ChannelFactory<S> pipeFactory = new ChannelFactory<S>(new NetNamedPipeBinding()))
            {
                S pipeProxy = pipeFactory.CreateChannel(_namedPipeEndpoint);
                return await func(pipeProxy);
            }
        }
    }
}
