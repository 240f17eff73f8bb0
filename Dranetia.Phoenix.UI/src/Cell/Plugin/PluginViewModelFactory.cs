/*
 * Creates one overlay plugin view model per video cell, holding the shared services that each view
 * model needs and passing them on with that cell.
 */
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.Host;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    public class PluginViewModelFactory : IPluginViewModelFactory
    {
        private readonly IDispatcher _dispatcher;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly IPluginFactory _pluginFactory;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly ISecurityManager _securityManager;
        private readonly IWorkspaceManager _workspaceManager;

        public PluginViewModelFactory(IWorkspaceManager workspaceManager, IPluginFactory pluginFactory,
            ISchedulerFactory schedulerFactory, ISecurityManager securityManager, IMessenger messenger, IDispatcher dispatcher,
            ILogger logger)
        {
            _workspaceManager = workspaceManager;
            _pluginFactory = pluginFactory;
            _schedulerFactory = schedulerFactory;
            _securityManager = securityManager;
            _messenger = messenger;
            _dispatcher = dispatcher;
            _logger = logger;
        }

        /// <summary>
        /// The one video cell fills five constructor roles: playback, the cell itself, the shutdown
        /// target, the full-screen toggler and the escape-key handler, so each call returns a new
        /// view model bound to that cell.
        /// </summary>
        public IPluginViewModel Get(VideoCellViewModelBase videoCell)
        {
            return new OverlayPluginViewModel(_workspaceManager, _pluginFactory, _schedulerFactory, _securityManager, videoCell,
                _messenger, _dispatcher, _logger, videoCell, videoCell, videoCell, videoCell);
        }
    }
}
