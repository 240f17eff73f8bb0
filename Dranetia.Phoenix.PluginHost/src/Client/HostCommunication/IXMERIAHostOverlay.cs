/*
 * Plugin-side overlay client for registering for video cell notifications and for sending overlay
 * anchor settings to the host. Registration and the ready flag are delegated to an
 * OverlayRegistrationComponent, which is built with the IPC connection, plugin adapter, scheduler
 * and clock. SetOverlayAnchor validates its arguments, converts the anchor enum, and sends a
 * single RPC synchronously.
 */
using System;
using System.Reactive.Concurrency;
using NodaTime;
using Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using static Dranetia.Phoenix.PluginHost.IPC.Services.SetOverlayAnchorRequest.Types;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostOverlay : ClientBase, IOCCHostOverlayInternal, IOCCHostOverlayEx
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        private readonly IPluginAdapter _pluginAdapter;
        private readonly OverlayRegistrationComponent _registrationComponent;

        /// <summary>
        /// Reads and writes the component's flag directly, so this class holds no copy of the
        /// state.
        /// </summary>
        public bool IsPluginReadyToReceiveNotifications
        {
            get => _registrationComponent.IsPluginReadyToReceiveNotifications;
            set => _registrationComponent.IsPluginReadyToReceiveNotifications = value;
        }

        public IXMERIAHostOverlay(
            IPluginClientIpc pluginToHostIpc,
            IPluginAdapter pluginAdapter,
            IClock clock,
            IScheduler scheduler,
            string id) : base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;
            _pluginAdapter = pluginAdapter;
            _registrationComponent = new OverlayRegistrationComponent(pluginToHostIpc, pluginAdapter, scheduler, clock);
        }

        public void RegisterForVideoCellNotifications(bool send)
        {
            // A call with only the bool binds to this overload, which supplies a one-second timer
            // interval.
            RegisterForVideoCellNotifications(send, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// The default null is reached only when a caller passes null explicitly; it is forwarded
        /// unchanged to the component.
        /// </summary>
        public void RegisterForVideoCellNotifications(bool send, TimeSpan? onVideoTimerInterval = default)
        {
            _registrationComponent.RegisterForVideoCellNotifications(send, Headers, onVideoTimerInterval);
        }
        
        public void SetOverlayAnchor(AnchorTypes anchoredTo, double percentage, int min, int max)
        {
            // All three checks run before AnchorTypes.None is handled, so out-of-range values
            // throw even when no anchor is requested.
            if (min < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(min), "Must be 0 or greater.");
            }
            if (max < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(max), "Must be 0 or greater.");
            }
            if (percentage < 0 || percentage > 100)
            {
                throw new ArgumentOutOfRangeException(nameof(percentage), "Must be between 0.0 and 100.0, inclusive.");
            }

            var anchorType = anchoredTo.ToAnchorType();
            var localMin = min;
            var localMax = max;
            var localPercentage = percentage;

            // With no anchor, the values are replaced: None with percentage 50, min 10 and max 200
            // sends 0, 0 and 0.
            if (anchoredTo == AnchorTypes.None)
            {
                var zero = 0;
                localMin = zero;
                localMax = zero;
                localPercentage = zero;
            }

            var request = new SetOverlayAnchorRequest
            {
                AnchorType = anchorType,
                Min = localMin,
                Max = localMax,
                Percentage = localPercentage,
            };

            _pluginToHostIpc.ContainerStateService.SetOverlayAnchor(request, Headers).ThrowIfFailed();
        }
    }
}
