// Stand-in for the video management server's client SDK (Dranetia.Serenity): a device (camera, workstation, monitor...) held by an in-memory system; deleting removes it.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.InMemory;
using Dranetia.Serenity.Interfaces;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerDevice : ISerDevice
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Ip { get; set; }
        public string Model { get; set; }
        public string Serial { get; set; }
        public string Version { get; set; }
        public DeviceType DeviceType { get; set; }
        public string State { get; set; } = "online";
        public IList<DeviceStatus> Status { get; set; } = new List<DeviceStatus> { DeviceStatus.Online };

        /// <summary>
        /// The device's relay outputs and auxiliary commands.
        /// </summary>
        public List<SerRelayOutput> Relays { get; set; } = new List<SerRelayOutput>();
        public List<SerAuxiliaryCommand> AuxiliaryCommands { get; set; } = new List<SerAuxiliaryCommand>();

        [JsonIgnore]
        internal SerSystemData System { get; set; }

        /// <summary>
        /// A device held by a system can be edited (sent views, saved).
        /// </summary>
        public bool CanEdit => System != null;

        public string SystemId => System?.Id;

        public Task<SerenityResponse> SaveAsync()
        {
            var held = System != null && System.Devices.Contains(this);
            return Task.FromResult(new SerenityResponse(held, held ? null : "Unknown device", this));
        }

        public Task<bool> DeleteAsync()
        {
            if (System == null)
            {
                return Task.FromResult(false);
            }
            lock (System.Devices)
            {
                return Task.FromResult(System.Devices.RemoveAll(d => d.Id == Id) > 0);
            }
        }

        /// <summary>
        /// The data sources of this device.
        /// </summary>
        public Task<IList<ISerDataSource>> GetDataSourcesAsync(IDictionary<string, string> queryParams = null)
        {
            var records = System?.DataSources.Where(d => d.DeviceId == Id).ToList() ?? new List<SerDataSource>();
            return Task.FromResult<IList<ISerDataSource>>(records.Select(d => (ISerDataSource)new InMemoryDataSource(d, System)).ToList());
        }

        /// <summary>
        /// The monitors this device (a workstation) shows.
        /// </summary>
        public Task<IList<ISerMonitor>> GetMonitorsAsync(IDictionary<string, string> queryParams = null, bool refresh = false)
        {
            var monitors = System?.Monitors.Where(m => m.DeviceId == Id).ToList() ?? new List<SerMonitor>();
            monitors.ForEach(m => m.System = System);
            return Task.FromResult<IList<ISerMonitor>>(monitors.ToList<ISerMonitor>());
        }

        public Task<ISerAuxiliaryCommands> GetSerAuxiliaryCommandsAsync()
        {
            AuxiliaryCommands.ForEach(c => c.Device = this);
            return Task.FromResult<ISerAuxiliaryCommands>(new SerAuxiliaryCommands { AuxiliaryCommands = AuxiliaryCommands.ToList<ISerAuxiliaryCommand>() });
        }

        public Task<ISerRelayOutputs> GetSerRelayOutputsAsync(bool refresh = false)
        {
            Relays.ForEach(r => r.Device = this);
            return Task.FromResult<ISerRelayOutputs>(new SerRelayOutputs { Relays = Relays.ToList<ISerRelayOutput>() });
        }

        public Task<ISerLogs> GetSerLogs() => Task.FromResult<ISerLogs>(new SerLogs());

        public Task<ISerConfigThermalEtd> GetSerThermalEtdConfigAsync() => Task.FromResult<ISerConfigThermalEtd>(null);
    }
}
