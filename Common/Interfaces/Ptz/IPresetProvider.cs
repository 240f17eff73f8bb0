using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.Interfaces.Ptz
{
    /// <summary>
    /// Reads, adds and triggers the presets of a camera.
    /// </summary>
    public interface IPresetProvider
    {
        /// <summary>
        /// ISet promises no order, so sort by Index before listing presets.
        /// </summary>
        Task<ISet<IPreset>> GetPtzPresetsAsync();

        Task<bool> HasAddDigitalPresetPermission();

        Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null);

        Task<bool> HasTriggerPresetPermission();

        Task TriggerPreset(int index);

        Task<bool> HasAddPresetPermission();

        Task<bool> AddPreset(int index);
    }
}
