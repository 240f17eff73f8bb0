/*
 * Base for preset providers that wrap an ISerPtzController. Each add or trigger operation fetches
 * the controller's preset collection and checks its permission flag first. It returns false or
 * does nothing when the collection is null or lacks that permission. Subclasses supply only
 * CreateSetOfPresets, which turns a fetched collection into IPreset objects. The two
 * add-permission answers are cached after the first lookup, and GetPtzPresetsAsync refreshes the
 * digital one each time it runs. Trigger permission is fetched again on every call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    public abstract class PresetProviderBase : IPresetProvider
    {
        /// <summary>
        /// Null means not yet looked up; once set it is only overwritten, by GetPtzPresetsAsync or
        /// the first HasAddDigitalPresetPermission call.
        /// </summary>
        private bool? _hasAddDigitalPresetPermission;
        /// <summary>
        /// Null until HasAddPresetPermission first runs; after that the cached value is returned
        /// without another fetch.
        /// </summary>
        private bool? _hasAddPresetPermission;
        /// <summary>
        /// Settable within this assembly, so the wrapped controller can be swapped after
        /// construction; the cached permissions are not reset when that happens.
        /// </summary>
        public ISerPtzController SerPtzController { get; internal set; }
        protected PresetProviderBase(ISerPtzController serPtzController)
        {
            SerPtzController = serPtzController;
        }

        public virtual async Task<ISet<IPreset>> GetPtzPresetsAsync()
        {
            SerPtzPresets serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);
            // A null collection counts as no permission, since null == true is false.
            _hasAddDigitalPresetPermission = serPtzPresets?.HasAddDigitalPresetPermission == true;

            // Returns null rather than an empty set when the controller supplies no presets.
            return serPtzPresets == null ? null : CreateSetOfPresets(serPtzPresets);
        }

        protected abstract ISet<IPreset> CreateSetOfPresets(SerPtzPresets serPresets);

        public virtual async Task<bool> HasAddDigitalPresetPermission()
        {
            if (!_hasAddDigitalPresetPermission.HasValue)
            {
                var serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);
                _hasAddDigitalPresetPermission = serPtzPresets?.HasAddDigitalPresetPermission == true;
            }

            // Safe to read Value: the branch above guarantees it has been assigned.
            return _hasAddDigitalPresetPermission.Value;
        }

        public async Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null)
        {
            var serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);

            // Checks the freshly fetched flag, not the cached field, so a permission change is
            // seen on each add.
            if (serPtzPresets?.HasAddDigitalPresetPermission == true)
            {
                return await serPtzPresets.AddDigitalPreset(name, x, y, z, description).ConfigureAwait(false);
            }

            // Wrapped in an await only to fit the async method; the result is simply false.
            return await Task.FromResult(false).ConfigureAwait(false);
        }

        public virtual async Task<bool> HasTriggerPresetPermission()
        {
            var serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);

            return serPtzPresets?.HasTriggerPresetPermission == true;
        }

        public virtual async Task TriggerPreset(int index)
        {
            var serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);

            if (serPtzPresets?.HasTriggerPresetPermission == true)
            {
                // Without trigger permission or a collection, this returns quietly and gives no
                // sign that nothing was sent.
                await serPtzPresets.TriggerPreset(index).ConfigureAwait(false);
            }
        }

        public async Task<bool> HasAddPresetPermission()
        {
            if (!_hasAddPresetPermission.HasValue)
            {
                var serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);
                _hasAddPresetPermission = serPtzPresets?.HasAddPresetPermission == true;
            }

            return _hasAddPresetPermission.Value;
        }

        public async Task<bool> AddPreset(int index)
        {
            var serPtzPresets = await SerPtzController.GetPtzPresetsAsync().ConfigureAwait(false);

            if (serPtzPresets?.HasAddPresetPermission == true)
            {
                return await serPtzPresets.AddPreset(index).ConfigureAwait(false);
            }

            return await Task.FromResult(false).ConfigureAwait(false);
        }
    }
}
