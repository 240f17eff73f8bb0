/*
 * Builds one immersive PTZ adapter and one preset provider up front, then fetches the PTZ
 * controller from the data source cache in the background. The preset provider starts with no
 * controller and receives it once the fetch returns a non-null value. Every GetPtzAdapter variant
 * waits on the same completion source. Callers therefore get the adapter only after that fetch
 * finishes, and they see its exception if the fetch failed.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.InputDevices;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;
using Dranetia.Serenity.Interfaces;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class ImmersivePtzAdapterProvider : IPtzAdapterProvider
    {
        private readonly IHaveTucsonController _tucsonControllerSource;
        private readonly ImmersivePtzOperationsFactory _operationsFactory;
        private readonly ISerDataSource _dataSource;

        private readonly ImmersivePtzAdapter _ptzAdapter;
        private readonly ImmersivePresetProvider _presetProvider;
        /// <summary>
        /// Completes once, either with the cached controller (possibly null) or with the fetch
        /// exception; the Try calls make any second completion attempt a no-op.
        /// </summary>
        private readonly TaskCompletionSource<ISerPtzController> _retrievedPtzController;
        
        public ImmersivePtzAdapterProvider(IHaveTucsonController tucsonControllerSource, ImmersivePtzOperationsFactory operationsFactory,
            ISerDataSource dataSource, ILinkedPtzOperations linkedPtzOperations)
        {
            _dataSource = dataSource;
            
            _tucsonControllerSource = tucsonControllerSource;
            _operationsFactory = operationsFactory;
            // Created with a null controller because the controller is only known after
            // FillSerPtzController finishes.
            _presetProvider = new ImmersivePresetProvider(null, _operationsFactory.Get(_tucsonControllerSource));

            _ptzAdapter = new ImmersivePtzAdapter(_tucsonControllerSource, InputDeviceManager.LIMIT, InputDeviceManager.ZOOM_LIMIT, _operationsFactory, _presetProvider, linkedPtzOperations);
            _retrievedPtzController = new TaskCompletionSource<ISerPtzController>();

            // Started without awaiting; callers wait on the completion source instead, so the
            // constructor returns before the cache read completes.
            FillSerPtzController().RunAsync();
        }

        private async Task FillSerPtzController()
        {
            try
            {
                var ptzController = await _dataSource.GetPtzControllerFromCache();

                // If the cache returns null the task is still completed, and the preset provider
                // keeps no controller.
                if (ptzController != null)
                {
                    _presetProvider.SerPtzController = ptzController;
                }
                _retrievedPtzController.TrySetResult(ptzController);
            }
            catch (System.Exception e)
            {
                Log.DebugException(e);
                // The task is faulted before rethrowing, so waiting callers receive the exception.
                _retrievedPtzController.TrySetException(e);
                throw;
            }
        }

        public async Task<IPtzAdapter> GetPtzAdapterFromCache()
        {
            // If the cache read failed, awaiting here rethrows that exception to the caller.
            await _retrievedPtzController.Task;

            return _ptzAdapter;
        }

        public async Task<IPtzAdapter> GetPtzAdapter()
        {
            await _retrievedPtzController.Task;

            return _ptzAdapter;
        }

        public async Task<IPtzAdapter> GetPtzAdapterDirect()
        {
            await _retrievedPtzController.Task;
        
            return _ptzAdapter;
        }
    }
}
