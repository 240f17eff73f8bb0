/*
 * Forwards joystick input to a plugin. Each of the four axes is rescaled from -1000..1000 into the
 * range the plugin model declares for that axis, using that axis's smallest and largest limit
 * values. The four results are pushed as one JoystickInput onto the model's JoystickInput
 * observer. Failures while pushing are logged, not thrown, and the returned task is always already
 * complete.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.PluginHost.IPC.Services;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    /// <inheritdoc />
    public class PluginPtzController : IPtzControllerBase
    {
        /// <summary>
        /// Required plugin model; the constructor guarantees it is never null.
        /// </summary>
        private readonly PluginModel _pluginModel;

        public PluginPtzController(PluginModel pluginModel)
        {
            // Fails fast here so HandleJoystickData never needs its own null check.
            if(pluginModel == null) throw new ArgumentNullException(nameof(pluginModel), "Cannot be null.");

            _pluginModel = pluginModel;
        }

        /// <inheritdoc />
        public Task HandleJoystickData(int x, int y, int z, int u)
        {
            //We don't want to unnecessary polute plugins with values outside the range of their plugin supported ranges
            var pluginPtzMaxMin = _pluginModel.JoystickLimits.X.Min();
            // These reads sit outside the try, so an exception from them (for example LINQ Max on
            // an empty limits sequence) reaches the caller.
            var pluginPtzMaxMax = _pluginModel.JoystickLimits.X.Max();
            var pluginTiltMaxMin = _pluginModel.JoystickLimits.Y.Min();
            var pluginTiltMaxMax = _pluginModel.JoystickLimits.Y.Max();
            var pluginZoomMaxMin = _pluginModel.JoystickLimits.Z.Min();
            var pluginZoomMaxMax = _pluginModel.JoystickLimits.Z.Max();
            var pluginFocusMaxMin = _pluginModel.JoystickLimits.U.Min();
            var pluginFocusMaxMax = _pluginModel.JoystickLimits.U.Max();

            // The source range is fixed at -1000..1000 for every axis; only the target range comes
            // from the plugin.
            var pluginX = JoystickDataBase.ConvertJoystickValueToCameraValue(x, -1000, 1000, pluginPtzMaxMin, pluginPtzMaxMax);
            var pluginY = JoystickDataBase.ConvertJoystickValueToCameraValue(y, -1000, 1000, pluginTiltMaxMin, pluginTiltMaxMax);
            var pluginZ = JoystickDataBase.ConvertJoystickValueToCameraValue(z, -1000, 1000, pluginZoomMaxMin, pluginZoomMaxMax);
            var pluginU = JoystickDataBase.ConvertJoystickValueToCameraValue(u, -1000, 1000, pluginFocusMaxMin, pluginFocusMaxMax);
            try
            {
                JoystickInput joystickInput = new JoystickInput
                {
                    X = pluginX,
                    Y = pluginY,
                    Z = pluginZ,
                    U = pluginU
                };
                // Any exception raised by OnNext, including one thrown synchronously by a
                // subscriber, is caught and logged below.
                _pluginModel.JoystickInput.OnNext(joystickInput);
            }
            catch (Exception ex)
            {
                Log.Error("Error sending joystick data to Plugin", ex);
            }
            
            // Placed after the try/catch, so it is written even when sending failed.
            Log.Info("JoystickData sent to Plugin.");

            // Returns a completed Task<Unit>, which satisfies the non-generic Task return type.
            return Task.FromResult(Unit.Default);
        }
    }
}
