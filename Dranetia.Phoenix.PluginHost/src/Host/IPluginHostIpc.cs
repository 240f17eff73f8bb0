/*
 * Holds the client of the plugin IPC service, and disposing it is part of the contract.
 */
using System;
using static Dranetia.Phoenix.PluginHost.IPC.Services.PluginService;

namespace Dranetia.Phoenix.PluginHost.Host
{
    public interface IPluginHostIpc : IDisposable
    {
        IPluginServiceClient PluginService { get; }
    }
}
