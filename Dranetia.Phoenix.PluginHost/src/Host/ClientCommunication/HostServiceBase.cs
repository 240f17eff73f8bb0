/*
 * Base class for the host's gRPC services. It finds out which plugin made each call from the
 * request's "id" header, then fetches that plugin's model and request assistant from the shared
 * container.
 */
using System;
using Grpc.Core;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public abstract class HostServiceBase : ServiceBase
    {
        private readonly IPluginPairContainer _pairContainer;

        public HostServiceBase(IPluginPairContainer pairContainer, ILogger logger) : base(logger)
        {
            _pairContainer = pairContainer;
        }

        /// <summary>
        /// Each helper reads the header again and queries the container again, so an unknown ID
        /// fails with whatever the container's Get throws.
        /// </summary>
        protected PluginPair GetPair(ServerCallContext context) => _pairContainer.Get(GetID(context));

        protected PluginModel GetPlugin(ServerCallContext context) => GetPair(context).Plugin;

        protected IPluginRequestAssistant GetAssistant(ServerCallContext context) => GetPair(context).Assistant;

        protected string GetID(ServerCallContext context)
        {
            // Returns the value of the first header whose key is exactly "id". The match is
            // case-sensitive, and a missing header throws rather than returning null.
            foreach (Metadata.Entry entry in context.RequestHeaders)
            {
                if (entry.Key.Equals("id"))
                {
                    return entry.Value;
                }
            }
            throw new InvalidOperationException("Plugin ID header missing from request.");
        }
    }
}
