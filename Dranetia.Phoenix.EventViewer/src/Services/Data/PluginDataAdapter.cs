/*
 * Connects the shared event viewer view model to the plugin host. Host calls pass straight through
 * to IPluginHost, while a SysMonitor polls the host for connected systems and pushes the
 * differences into the view model. Start must run before any change can be delivered, and Stop
 * clears the view model once polling has ended.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.EventViewer.Services.Host;
using Dranetia.Phoenix.EventViewer.Services.SysMonitor;
using Dranetia.Phoenix.EventViewer.Services.SysMonitor.Types;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.Shared.EventViewer.Models;
using Dranetia.Phoenix.Shared.EventViewer.Services;
using Dranetia.Phoenix.Shared.EventViewer.Views;

namespace Dranetia.Phoenix.EventViewer.Services.Data
{
    internal class PluginDataAdapter : EventViewerDataAdapter
    {
        private readonly IPluginHost _host;
        private readonly SysMonitor.SysMonitor _sysMonitor;
        private EventViewerViewModel _viewModel;

        public PluginDataAdapter(ILogger logger, IPluginHost host) : base(logger)
        {
            _host = host;
            _sysMonitor = new SysMonitor.SysMonitor(_host, logger);
            _sysMonitor.OnSystemsChanged += SysMonitor_OnSystemsChanged;
        }

        /// <summary>
        /// Each non-empty group is converted to ConnectedSystemModel and passed to the matching
        /// view model call, in the order added, changed, removed; empty groups make no call.
        /// </summary>
        private void SysMonitor_OnSystemsChanged(object sender, SystemChangedArgs e)
        {
            if (e.AddedSystems.Count > 0)
            {
                _viewModel.AddSystems(e.AddedSystems.Select(s => ToConnectedSystemModel(s)).ToList());
            }
            if (e.ChangedSystems.Count > 0)
            {
                _viewModel.UpdateSystems(e.ChangedSystems.Select(s => ToConnectedSystemModel(s)).ToList());
            }
            if (e.RemovedSystems.Count > 0)
            {
                _viewModel.RemoveSystems(e.RemovedSystems.Select(s => ToConnectedSystemModel(s)).ToList());
            }
        }

        public override void InitiateStreams(List<string> cameraList)
        {
            _host.InitiateStreams(cameraList);
        }

        public override void RequestClose()
        {
            _host.RequestClose();
        }

        /// <summary>
        /// Always returns a list, never null: a null or empty host result gives a new empty list.
        /// </summary>
        public override async Task<IList<ConnectedSystemModel>> GetConnectedSystems()
        {
            var systems = await _host.GetConnectedSystems();

            if ((systems?.Count ?? 0) > 0)
            {
                return systems.Select(s => ToConnectedSystemModel(s)).ToList();
            }

            return new List<ConnectedSystemModel>();
        }

        /// <summary>
        /// Copies only Id, Name, AuthToken and BaseURI into a new model; the SystemInfo itself is
        /// not kept.
        /// </summary>
        internal static ConnectedSystemModel ToConnectedSystemModel(SystemInfo s)
        {
            return new ConnectedSystemModel()
            {
                Id = s.Id,
                Name = s.Name,
                AuthToken = s.AuthToken,
                BaseURI = s.BaseURI
            };
        }

        /// <summary>
        /// The view model is stored before polling starts so the first change event already has a
        /// target.
        /// </summary>
        public async Task Start(EventViewerViewModel viewModel)
        {
            _viewModel = viewModel;
            await _sysMonitor.Start();
        }

        /// <summary>
        /// The view model is cleared only after the monitor loop has finished, so no change event
        /// from that loop can meet a null view model.
        /// </summary>
        public async Task Stop()
        {
            await _sysMonitor.Stop();
            _viewModel = null;
        }

        public override bool IsRunningAsPlugin => true;
    }
}
