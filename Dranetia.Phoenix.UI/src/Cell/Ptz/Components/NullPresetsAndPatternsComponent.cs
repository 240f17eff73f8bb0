/*
 * Presets-and-patterns component with no presets, patterns or permissions. It has public methods
 * and explicit interface implementations with the same names, so the static type of the caller's
 * reference picks the result. Calls through IPresetsAndPatternsComponent reach the explicit
 * versions, and calls on the class type reach the public ones. Preset and pattern sets come back
 * empty, and every permission check returns false.
 */
using Dranetia.Phoenix.Common.Units;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Interfaces.Units;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullPresetsAndPatternsComponent : IPresetsAndPatternsComponent
    {
        public Task<bool> IsRefreshPresetsAndPatternsAvailable()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// The refresh flag is ignored, and each call returns a new empty set.
        /// </summary>
        public Task<ISet<IPreset>> GetPtzPresets(bool refresh = false)
        {
            return Task.FromResult((ISet<IPreset>) new HashSet<IPreset>());
        }

        public Task<ISet<IPreset>> GetPtzPatterns(bool refresh = false)
        {
            return Task.FromResult((ISet<IPreset>) new HashSet<IPreset>());
        }

        public Task<bool> HaltPatterns()
        {
            return Task.FromResult(false);
        }

        public Task RefreshPresetsAndPatterns()
        {
            // Completes with a Task<bool> holding false, which is used here as a plain Task.
            return Task.FromResult(false);
        }

        /// <summary>
        /// Returns true, while the explicit interface Initialize below returns false, so the result
        /// depends on whether the caller holds the class type or the interface type.
        /// </summary>
        public Task<bool> Initialize(IPtzAdapter ptzAdapter)
        {
            return Task.FromResult(true);
        }

        public Task<bool> HasAddDigitalPresetPermission()
        {
            return Task.FromResult(false);
        }

        public Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description)
        {
            return Task.FromResult(false);
        }

        Task<bool> IPresetsAndPatternsComponent.IsRefreshPresetsAndPatternsAvailable()
        {
            return Task.FromResult(false);
        }

        Task<ISet<IPreset>> IPresetsAndPatternsComponent.GetPtzPresets(bool refresh)
        {
            return Task.FromResult((ISet<IPreset>) new HashSet<IPreset>());
        }

        Task<ISet<IPreset>> IPresetsAndPatternsComponent.GetPtzPatterns(bool refresh)
        {
            return Task.FromResult((ISet<IPreset>) new HashSet<IPreset>());
        }

        Task IPresetsAndPatternsComponent.RefreshPresetsAndPatterns()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// This is the version reached through the interface, and it reports false, unlike the
        /// public Initialize above.
        /// </summary>
        Task<bool> IPresetsAndPatternsComponent.Initialize(IPtzAdapter ptzAdapter)
        {
            return Task.FromResult(false);
        }

        Task<bool> IPresetsAndPatternsComponent.HasAddDigitalPresetPermission()
        {
            return Task.FromResult(false);
        }

        Task<bool> IPresetsAndPatternsComponent.AddDigitalPreset(string name, double x, double y, double z, string description)
        {
            return Task.FromResult(false);
        }

        public Task<bool> HasTriggerPresetPermission()
        {
            return Task.FromResult(false);
        }

        public Task TriggerPreset(int index)
        {
            return Task.CompletedTask;
        }


        Task<bool> IPresetsAndPatternsComponent.HasTriggerPresetPermission()
        {
            return Task.FromResult(false);
        }

        Task IPresetsAndPatternsComponent.TriggerPreset(int index)
        {
            return Task.CompletedTask;
        }


        Task<bool> IPresetsAndPatternsComponent.HasAddPresetPermission()
        {
            return Task.FromResult(false);
        }

        Task<bool> IPresetsAndPatternsComponent.AddPreset(int index)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Reports a preset index range whose two bounds are both 0.
        /// </summary>
        Task<ILimit> IPresetsAndPatternsComponent.GetPresetIndexRange()
        {
            return Task.FromResult<ILimit>(new Limit(0, 0));
        }
    }
}
