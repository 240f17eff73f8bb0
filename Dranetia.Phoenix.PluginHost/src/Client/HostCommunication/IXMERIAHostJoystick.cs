/*
 * Lets a plugin control joystick mode on the host: leaving it, setting per-axis limits, and
 * turning the input stream on or off. Turning it on asks the host to enable the mode, opens a
 * server stream of joystick input and forwards each sample to the plugin adapter from a loop
 * handed to RunAsync. The CancellationTokenSource field is shared between calls: an off call
 * cancels the token that the latest on call gave to that loop.
 */
using System.Threading;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using Grpc.Core;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostJoystick : ClientBase, IOCCHostJoystick
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        private readonly IPluginAdapter _pluginAdapter;
        /// <summary>
        /// Replaced on each enabling call. It starts uncancelled, so an off call made before any on
        /// call still has a token to cancel.
        /// </summary>
        private CancellationTokenSource _joystickNotifications = new CancellationTokenSource();

        public IXMERIAHostJoystick(IPluginClientIpc pluginToHostIpc, IPluginAdapter pluginAdapter, string id) :base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;
            _pluginAdapter = pluginAdapter;
        }

        public void EscJoystick()
        {
            var req = new ExitJoystickModeRequest();
            _pluginToHostIpc.ContainerStateService.ExitJoystickMode(req, Headers).ThrowIfFailed();

        }

        public void RegisterForJoystickNotifications(bool send)
        {
            var req = new EnableJoystickModeRequest() {IsEnabled = send};
            // The host is told first; if ThrowIfFailed throws, neither the stream nor the token
            // changes.
            _pluginToHostIpc.ContainerStateService.EnableJoystickMode(req, Headers).ThrowIfFailed();

            if (!send)
            {
                // cancel the notifications
                _joystickNotifications.Cancel();
                return;
            }

            var request = new Request();
            var rs = _pluginToHostIpc.NotificationService.PushJoystickInput(request, Headers);

            _joystickNotifications = new CancellationTokenSource();
            // Each received message's X, Y, Z and U go to the adapter's joystick handler. The loop
            // is handed to RunAsync rather than awaited, so this method returns while the stream
            // is still being read.
            rs.ResponseStream.ForEach(p =>
                                          {
                                              _pluginAdapter.Joystick.OnJoystickNotification(p.X, p.Y, p.Z, p.U);
                                          }, _joystickNotifications.Token).RunAsync();

        }

        public void SetJoystickLimits(int xMin, int xMax, int yMin, int yMax, int zMin, int zMax, int uMin, int uMax) 
        {
            // Minima and maxima are packed by axis into two JoystickInput messages. For example,
            // xMin -100 and xMax 100 give Min.X -100 and Max.X 100. No ordering between min and
            // max is checked here.
            var req = new SetJoystickLimitsRequest()
                          {
                              JoystickLimits = new JoystickLimits()
                                                   {
                                                       Min = new JoystickInput()
                                                                 {
                                                                     X = xMin,
                                                                     Y = yMin,
                                                                     Z = zMin,
                                                                     U = uMin
                                                                 },
                                                        Max = new JoystickInput()
                                                                {
                                                                    X = xMax,
                                                                    Y = yMax,
                                                                    Z = zMax,
                                                                    U = uMax
                                                                 }
                                                   }
                          };

            _pluginToHostIpc.ContainerStateService.SetJoystickLimits(req, Headers).ThrowIfFailed();
        }
    }
}
