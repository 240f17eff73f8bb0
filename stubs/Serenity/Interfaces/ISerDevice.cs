// Stand-in for the video management server's client SDK (Dranetia.Serenity): a device (camera, recorder, workstation, monitor) of a system.
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Resources;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerDevice
    {
        string Id { get; }
        string Name { get; set; }
        string State { get; }
        string Ip { get; set; }
        string Model { get; }
        string Serial { get; }
        string Version { get; set; }
        string SystemId { get; }
        bool CanEdit { get; }
        DeviceType DeviceType { get; }
        IList<DeviceStatus> Status { get; }
        Task<SerenityResponse> SaveAsync();
        Task<bool> DeleteAsync();
        Task<IList<ISerDataSource>> GetDataSourcesAsync(IDictionary<string, string> queryParams = null);
        Task<IList<ISerMonitor>> GetMonitorsAsync(IDictionary<string, string> queryParams = null, bool refresh = false);
        Task<ISerAuxiliaryCommands> GetSerAuxiliaryCommandsAsync();
        Task<ISerRelayOutputs> GetSerRelayOutputsAsync(bool refresh = false);
        Task<ISerLogs> GetSerLogs();
        Task<ISerConfigThermalEtd> GetSerThermalEtdConfigAsync();
    }
}
