using System;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.PluginHost;

namespace Dranetia.Phoenix.PluginHost.Host
{
    /// <summary>
    /// Logs the errors a plugin reports while it starts, and lets go of the model when disposed.
    /// </summary>
    internal class PluginStartupErrorHandler : IDisposable
    {
        private PluginModel _model;

        public PluginStartupErrorHandler(PluginModel model)
        {
            _model = model;
            _model.Error += OnError;
        }

        private void OnError(object sender, PluginErrorEventArgs args)
        {
            Log.Error("Plugin " + _model?.Name + " failed while starting: " + args.Message + ".", args.Exception);
        }

        public void Dispose()
        {
            if (_model != null)
            {
                _model.Error -= OnError;
                _model = null;
            }
        }
    }
}
