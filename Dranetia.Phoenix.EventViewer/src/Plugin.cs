using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Logging.Targets;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Themes;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.EventViewer.Services.Data;
using Dranetia.Phoenix.EventViewer.Services.Host;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Shared.EventViewer.Data;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.EventViewer.Views;

namespace Dranetia.Phoenix.EventViewer
{
    public class Plugin : PluginBase, IOCCPluginGeneral
    {
        private readonly IPluginHost _host;
        private readonly ILogger _logger;
        private readonly EventViewerStateAdapter _stateAdapter;
        private readonly IModalDialogService _modalDialogService;

        private PluginDataAdapter _pluginDataAdapter;
        private EventViewerViewModel _viewModel;
        private string _pluginState;

#if DEBUG
        private bool _isDebugMode = true;
#else
        private bool _isDebugMode = false;
#endif

        private static void Main(string[] args)
        {
        }

        public Plugin(IHost host) : base()
        {
            _host = new PluginHost(host);

            var lvl = _isDebugMode ? SourceLevels.Verbose : SourceLevels.Information;
            _logger = new TraceSourceLogger("EventViewer", _isDebugMode, lvl);
            _stateAdapter = new EventViewerStateAdapter(_logger);

            _logger.Info("Plugin instance created." + ((_isDebugMode) ? " [Debug Mode is ON]" : string.Empty));

            _modalDialogService = new ModalDialogService();
        }

        [Conditional("DEBUG")]
        public void SetDebugMode()
        {
            _isDebugMode = true;
        }

        public bool RequiresCredentials => false;

        public override string Description => "VideoXpert Event Viewer Plugin.";

        public override string GetPluginKey()
        {
            return "PLUGIN_KEY_PLACEHOLDER";
        }

        public override bool IsOverlay => false;

        public override string Name => "Event Viewer";

        public override string PluginID => "1";

        public override string Version
        {
            get
            {
                var asm = Assembly.GetExecutingAssembly();
                var info = FileVersionInfo.GetVersionInfo(asm.Location);
                return info.FileVersion;
            }
        }

        public override FrameworkElement CreateControl()
        {
            _logger.Info("Creating the plugin control.");

            // There is an bug where if the `ThemeHelper.ImportGlobalResourceDictionaries()` & 
            // `ThemeResources.ImportGlobalResourceDictionaries()` methods are called again the 
            // plugin is effectively broken so don't call them again if you know that they've 
            // already been done. There is no way to tell, right now, if the first time will be 
            // from the plugin or VideoXpert, so to be safe, just import the resource dictionaries 
            // in the plugin and assume that if happens, Admin, will be first.
            ThemeHelper.ImportGlobalResourceDictionaries(Application.Current.Resources);

            _pluginDataAdapter = new PluginDataAdapter(_logger, _host);
            _viewModel = new EventViewerViewModel(_pluginDataAdapter, new CommonGlobalWindowManager(_modalDialogService), _logger);

            var view = new EventViewerView(_viewModel);

            if (!string.IsNullOrWhiteSpace(_pluginState))
            {
                EventViewerStateModel state;
                try
                {
                    state = _stateAdapter.Deserialize(_pluginState);
                }
                catch (Exception x)
                {
                    Log.DebugException(x);
                    state = new EventViewerStateModel();
                }
                _viewModel.ApplyState(state);
            }

            _pluginDataAdapter.Start(_viewModel).RunAsync();

            return view;
        }

        public override void Shutdown()
        {
            _logger.Info("Shutting down the plugin.");
            _logger.Flush();
            _pluginDataAdapter?.Stop().RunAsync();
            _host.RequestClose();
        }

        public override void Dispose()
        {
            _logger.Info("Disposing the plugin.");
            _logger.Flush();
            _pluginDataAdapter?.Stop().RunAsync();
            base.Dispose();
        }

        #region IOCCPluginGeneral Implemenation

        public string GetPluginState()
        {
            try
            {
                var state = string.Empty;
                if (_viewModel != null)
                {
                    state = _stateAdapter.Serialize(_viewModel.EventViewerState);
                }

                return state;
            }
            catch (Exception x)
            {
                _logger.Exception(x);
                throw;
            }
        }

        public void SetPluginState(string pluginState)
        {
            _pluginState = pluginState;
        }

        public void Login(string credentials)
        {
        }

        public void Logout()
        {
        }

        public void OnCameraOnScreeen(string cameraId, bool onScreen)
        {
        }

        public void OnThumbnailPreferenceNotification(bool show)
        {
        }

        public void OnCameraOnScreen(string cameraId, bool onScreen)
        {
        }

        #endregion

    }

}
