/*
 * Reads and controls camera presets and patterns through the cached adapter from
 * IPtzAdapterProvider. Preset and pattern sets are fetched once and kept in fields. Later calls
 * reuse them until a caller passes refresh or Initialize clears them. Cancelled or failed HTTP
 * requests are logged at debug level and turned into an empty set or false. Any other exception
 * reaches the caller. Permission checks and TriggerPreset do nothing and report no permission when
 * the cache has no adapter.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.Interfaces.Units;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class PresetsAndPatternsComponent : IPresetsAndPatternsComponent
    {
        private readonly IPtzAdapterProvider _ptzAdapterProvider;
        /// <summary>
        /// A null field means nothing has been fetched yet, so the next Get call asks the adapter.
        /// </summary>
        private ISet<IPreset> _presets;
        private ISet<IPreset> _patterns;

        public PresetsAndPatternsComponent(IPtzAdapterProvider ptzAdapterProvider)
        {
            _ptzAdapterProvider = ptzAdapterProvider;
        }

        public async Task<bool> IsRefreshPresetsAndPatternsAvailable()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return false;
            }
            return ptzAdapter.IsRefreshPresetsAndPatternsAvailable;
        }

        public async Task<ISet<IPreset>> GetPtzPresets(bool refresh = false)
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return new HashSet<IPreset>();
            }

            // This stays null when the fetch throws one of the caught exceptions. The caller then
            // gets an empty set, while _presets keeps whatever it held before.
            ISet<IPreset> presets = null;
            try
            {
                // With refresh false, only the first call (or the first call after Initialize)
                // goes to the camera. Example: Get, Get, Get(true) makes two adapter requests.
                if (_presets == null || refresh)
                {
                    _presets = await ptzAdapter.GetPtzPresetsAsync();
                }

                // The cached instance itself is returned, so every caller shares one set, and
                // changes made to it show up in later results.
                presets = _presets;
            }
            catch (TaskCanceledException canceledException)
            {
                Log.DebugException(canceledException);
            }
            catch (HttpRequestException httpRequestException)
            {
                Log.DebugException(httpRequestException);
            }

            return presets ?? new HashSet<IPreset>();
        }

        public async Task<ISet<IPreset>> GetPtzPatterns(bool refresh = false)
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return new HashSet<IPreset>();
            }

            // Same caching rule as GetPtzPresets. On a caught failure the empty set is returned
            // directly and the old _patterns is left unchanged.
            try
            {
                if (_patterns == null || refresh)
                {
                    _patterns = await ptzAdapter.GetPtzPatternsAsync();
                }

                return _patterns;
            }
            catch (TaskCanceledException canceledException)
            {
                Log.DebugException(canceledException);
                return new HashSet<IPreset>();
            }
            catch (HttpRequestException httpRequestException)
            {
                Log.DebugException(httpRequestException);
                return new HashSet<IPreset>();
            }
        }

        /// <summary>
        /// Returns false when the cache has no adapter or the request is cancelled or fails over
        /// HTTP. Otherwise it returns the adapter's own result.
        /// </summary>
        public async Task<bool> HaltPatterns()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return false;
            }

            try
            {
                return await ptzAdapter.HaltPatterns();
            }
            catch (TaskCanceledException canceledException)
            {
                Log.DebugException(canceledException);
            }
            catch (HttpRequestException httpRequestException)
            {
                Log.DebugException(httpRequestException);
            }
            return false;
        }

        /// <summary>
        /// Only tells the camera to refresh. The local _presets and _patterns are left alone, so
        /// callers see new data only after asking with refresh or after Initialize.
        /// </summary>
        public async Task RefreshPresetsAndPatterns()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter != null)
            {
                await ptzAdapter.RefreshPresetsAndPatterns();
            }
        }

        /// <summary>
        /// The adapter argument is unused. Clearing both caches forces the next Get calls to fetch
        /// again from whatever adapter the cache then holds.
        /// </summary>
        public Task<bool> Initialize(IPtzAdapter ptzAdapter)
        {
            _presets = null;
            _patterns = null;
            return Task.FromResult(true);
        }

        public async Task<bool> HasAddDigitalPresetPermission()
        {
            // Like the methods above, a missing adapter from the cache reports no permission.
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            return ptzAdapter != null && await ptzAdapter.HasAddDigitalPresetPermission();
        }

        public async Task<bool> AddDigitalPreset(string name, double x, double y, double z, string description = null)
        {
            return await (await _ptzAdapterProvider.GetPtzAdapterFromCache()).AddDigitalPreset(name, x, y, z, description);
        }

        public async Task<bool> HasTriggerPresetPermission()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter == null)
            {
                return false;
            }
            return await ptzAdapter.HasTriggerPresetPermission();
        }

        /// <summary>
        /// With no cached adapter this returns without doing anything. No exceptions are caught
        /// here.
        /// </summary>
        public async Task TriggerPreset(int index)
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            if (ptzAdapter != null)
            {
                await ptzAdapter.TriggerPreset(index);
            }
        }

        public async Task<bool> HasAddPresetPermission()
        {
            var ptzAdapter = await _ptzAdapterProvider.GetPtzAdapterFromCache();
            return ptzAdapter != null && await ptzAdapter.HasAddPresetPermission();
        }

        public async Task<bool> AddPreset(int index)
        {
            return await (await _ptzAdapterProvider.GetPtzAdapterFromCache()).AddPreset(index);
        }

        public async Task<ILimit> GetPresetIndexRange()
        {
            return (await _ptzAdapterProvider.GetPtzAdapterFromCache()).PresetIndexRange;
        }
    }
}
