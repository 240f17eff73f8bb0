/*
 * Adds immersive display settings to the PtzEvolution behavior: showing the position indicator,
 * and setting or reading the cell layout. Each call gets a fresh operations object from
 * ImmersivePtzOperationsFactory and disposes it after use. When the factory returns null, the
 * setters do nothing and the getter yields an empty Option.
 */
using System.Threading.Tasks;

using Functional.Option;

using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz
{
    internal class PtzOptera : PtzEvolution
    {
        public PtzOptera(IHaveTucsonController haveTucsonController) : base(haveTucsonController)
        {
        }

        public async Task SetImmersivePositionIndicator(bool shown)
        {
            var factory = new ImmersivePtzOperationsFactory();
            var imPtzOperations = factory.Get(TucsonControllerProvider);
            if (imPtzOperations != null)
            {
                // There is no try/catch here, so a failure reaches the awaiting caller.
                // SetImmersiveCellLayout, by contrast, logs its errors.
                await imPtzOperations.SetImmersivePositionIndicator(shown);
                imPtzOperations.Dispose();
            }
        }

        public async Task SetImmersiveCellLayout(CellLayout cellLayout)
        {
            var factory = new ImmersivePtzOperationsFactory();
            // A using block skips Dispose when the factory returns null. Errors from SetCellLayout
            // are logged, not rethrown.
            using (var imPtzOperations = factory.Get(TucsonControllerProvider))
            {
                if (imPtzOperations != null)
                {
                    try
                    {
                        await imPtzOperations.SetCellLayout(cellLayout);
                    }
                    catch (System.Exception e)
                    {
                        Log.Error("Problem setting Optera cell layout", e);
                    }
                }
            }
        }

        public Task<Option<CellLayout>> GetImmersiveCellLayout()
        {
            var factory = new ImmersivePtzOperationsFactory();
            var imPtzOperations = factory.Get(TucsonControllerProvider);
            if (imPtzOperations != null)
            {
                // The task is returned without being awaited, and Dispose runs right after the
                // call starts.
                var cellLayoutTask = imPtzOperations.GetCellLayout();
                imPtzOperations.Dispose();
                return cellLayoutTask;
            }

            // When no operations object is available, the caller gets an already completed task
            // holding an empty Option.
            return Task.FromResult(new Option<CellLayout>());
        }
    }
}
