using grpc = global::Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.IPC.Services
{
    /// <summary>
    /// Base of the generated service clients: keeps the channel so that each call is created for
    /// it with CreateCall, the form the generated code calls through.
    /// </summary>
    public abstract class ChannelClientBase : grpc::ClientBase
    {
        private readonly grpc::Channel _channel;

        protected ChannelClientBase(grpc::Channel channel) : base(channel)
        {
            _channel = channel;
        }

        protected grpc::CallInvocationDetails<TRequest, TResponse> CreateCall<TRequest, TResponse>(grpc::Method<TRequest, TResponse> method, grpc::CallOptions options)
            where TRequest : class
            where TResponse : class
        {
            return new grpc::CallInvocationDetails<TRequest, TResponse>(_channel, method, options);
        }
    }
}
