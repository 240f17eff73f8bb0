/*
 * Supplies a Serenity PTZ adapter, taking its controller from either the data source's cache or
 * the server. All three getters share one cached adapter. The first non-null controller creates
 * it. Later lookups keep the same instance and hand it the new controller with a fresh preset
 * provider rather than replacing it. When the data source returns no controller, the adapter from
 * an earlier lookup is returned unchanged, or null if none was ever built.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Ptz;
using System;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityPtzAdapterProvider : IPtzAdapterProvider
    {
        private readonly ISerDataSource _dataSource;
        /// <summary>
        /// The cached adapter shared by all getters. It stays null until some lookup first returns
        /// a controller.
        /// </summary>
        private SerenityPtzAdapter _ptzAdapter;


        public SerenityPtzAdapterProvider(ISerDataSource dataSource)
        {
            _dataSource = dataSource;
        }
        
        /// <summary>
        /// Gets the ptz adapter for the ptz controller cached by the data source.
        /// </summary>
        /// <returns>The ptz adapter if available, else null.</returns>
        public async Task<IPtzAdapter> GetPtzAdapterFromCache()
        {
            try
            {
                var camera = await _dataSource.GetPtzControllerFromCache();
                if (camera != null)
                {
                    if (_ptzAdapter != null)
                    {
                        _ptzAdapter.UpdatePtzController(camera, new SerenityPresetProvider(camera));
                    }
                    else
                    {
                        _ptzAdapter = new SerenityPtzAdapter(camera, new SerenityPresetProvider(camera));
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown, so callers still see the original
                // exception.
                Log.DebugException(ex);
                throw;
            }
        
            // This may be an adapter built by an earlier call, even when this lookup found no
            // controller.
            return _ptzAdapter;
        }
        
        /// <summary>
        /// Gets the ptz adapter for the ptz controller the data source gets from the server.
        /// </summary>
        /// <returns>The ptz adapter if available, else null.</returns>
        public async Task<IPtzAdapter> GetPtzAdapter()
        {
            try
            {
                var ser = await _dataSource.GetPtzControllerFromServer();
                if (ser != null)
                {
                    if (_ptzAdapter != null)
                    {
                        _ptzAdapter.UpdatePtzController(ser, new SerenityPresetProvider(ser));
                    }
                    else
                    {
                        _ptzAdapter = new SerenityPtzAdapter(ser, new SerenityPresetProvider(ser));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                throw;
            }
            
            return _ptzAdapter;
        }

        /// <summary>
        /// This works like the cache path but without the try block, so data source exceptions
        /// propagate without being logged here. The joystick component calls it on every input.
        /// </summary>
        public async Task<IPtzAdapter> GetPtzAdapterDirect()
        {
            var ptzController = await _dataSource.GetPtzControllerFromCache();

            if (ptzController != null)
            {
                if (_ptzAdapter == null)
                {
                    _ptzAdapter = new SerenityPtzAdapter(ptzController, new SerenityPresetProvider(ptzController));
                }
                else
                {
                    _ptzAdapter.UpdatePtzController(ptzController, new SerenityPresetProvider(ptzController));
                }
            }

            return _ptzAdapter;
        }
    }
}
