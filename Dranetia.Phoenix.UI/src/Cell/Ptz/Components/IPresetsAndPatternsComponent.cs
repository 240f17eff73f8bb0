/*
 * Manages PTZ presets and patterns for a camera through an adapter. It covers listing, refreshing,
 * triggering and adding presets, halting patterns, and permission checks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Interfaces.Units;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public interface IPresetsAndPatternsComponent
    {
        Task<bool> IsRefreshPresetsAndPatternsAvailable();

        /// <summary>
        /// By default the lists are not refreshed. Passing refresh as true asks for a new fetch
        /// first.
        /// </summary>
        Task<ISet<IPreset>> GetPtzPresets(bool refresh = false);

        Task<ISet<IPreset>> GetPtzPatterns(bool refresh = false);

        Task<bool> HaltPatterns();

        Task RefreshPresetsAndPatterns();

        Task<bool> Initialize(IPtzAdapter ptzAdapter);

        Task<bool> HasAddDigitalPresetPermission();

        Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description);

        Task<bool> HasTriggerPresetPermission();

        Task TriggerPreset(int index);

        Task<bool> HasAddPresetPermission();

        Task<bool> AddPreset(int index);

        /// <summary>
        /// Gives the allowed range of indices to use with AddPreset and TriggerPreset.
        /// </summary>
        Task<ILimit> GetPresetIndexRange(); 
    }
}
