/*
 * Plugin-side implementation of IHost that resolves host services for the plugin and forwards
 * lifecycle and full-screen requests to the host over gRPC. The constructor maps each supported
 * interface type to a factory that reads the matching host adapter property. GetService looks a
 * type up in that map. The error, close and full-screen methods each build a request, send it
 * synchronously with the shared id headers, and pass the reply to ThrowIfFailed on the calling
 * thread.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class Host : ClientBase, IHost
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        private readonly IDictionary<Type, Func<object>> _serviceTypes;

        public Host(IHostAdapter hostAdapter, IPluginClientIpc pluginToHostIpc, int parentProcessId, string id)
            : base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;

            // Factories are lambdas, so each GetService call reads the adapter property at that
            // moment rather than a value captured at construction.
            _serviceTypes = new Dictionary<Type, Func<object>>
            {
                // IHost interfaces
                { typeof(IOCCHost1), () => hostAdapter.Core },
                { typeof(IOCCHostGeneral), () => hostAdapter.General },
                { typeof(IOCCHostRegisterForDragDrop), () => hostAdapter.DragDrop },
                { typeof(IOCCHostJoystick), () => hostAdapter.Joystick },
                { typeof(IOCCHostOverlay), () => hostAdapter.Overlay },
                { typeof(IOCCHostOverlayEx), () => hostAdapter.OverlayEx },
                { typeof(IOCCHostVideoOverlay), () => hostAdapter.VideoOverlay },
                { typeof(IOCCHostSerenity), () => hostAdapter.Serenity },
                { typeof(IOCCHostOverlayDrawingService), () => hostAdapter.OverlayDrawingService },
                { typeof(IOCCHostLookupDatasourceIDs), () => hostAdapter.LookupDataSourceIds },
                { typeof(IOCCHostPlaybackController), () => hostAdapter.PlaybackController },

                // plugin host interface
                { typeof(IHost), () => this },

                { typeof(IOCCHostSetDatasource), () => hostAdapter.SetDataSource },
                { typeof(IOCCHostSetVideoPosition), () => hostAdapter.StreamPosition },
            };

            HostProcessId = parentProcessId;
        }

        public int HostProcessId { get; }

        /// <summary>
        /// Exact type match only: a base or derived interface not listed here gets null, and no
        /// factory is run.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return _serviceTypes.TryGetValue(serviceType, out var factory) ? factory() : null;
        }

        /// <summary>
        /// The user message and the full exception text travel as separate fields of one Error, so
        /// the host receives both.
        /// </summary>
        public void ReportFatalError(string userMessage, string fullExceptionText)
        {
            var request = new OnErrorRequest
            {
                Error = new Error
                {
                    Message = userMessage,
                    StackTrace = fullExceptionText
                }
            };

            _pluginToHostIpc.LifeCycleService.OnError(request, Headers).ThrowIfFailed();
        }

        public void RequestClose()
        {
            _pluginToHostIpc.LifeCycleService.OnClosing(new IPC.Services.Request(), Headers).ThrowIfFailed();
        }

        /// <summary>
        /// Full-screen entry and exit use the same RPC, differing only in IsEnabled.
        /// </summary>
        public void RequestFullScreen()
        {
            var request = new EnableFullScreenRequest
            {
                IsEnabled = true
            };
            _pluginToHostIpc.ContainerStateService.EnableFullScreen(request, Headers).ThrowIfFailed();
        }

        public void ReturnFromFullScreen()
        {
            var request = new EnableFullScreenRequest
            {
                IsEnabled = false
            };
            _pluginToHostIpc.ContainerStateService.EnableFullScreen(request, Headers).ThrowIfFailed();
        }
    }
}
