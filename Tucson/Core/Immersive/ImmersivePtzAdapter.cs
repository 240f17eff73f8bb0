using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Units;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Moves an immersive video's view the way a PTZ camera is moved: pan, tilt and zoom directions (-1, 0, 1),
    /// one step at a time within the limits given.
    /// </summary>
    public class ImmersivePtzAdapter
    {
        private const double PAN_TILT_STEP = 0.1;
        private const double ZOOM_STEP = 1.25;

        private readonly IHaveTucsonController _provider;
        private readonly Limit _panLimit;
        private readonly Limit _tiltLimit;
        private readonly ImmersivePtzOperationsFactory _operationsFactory;

        public ImmersivePtzAdapter(IHaveTucsonController provider, Limit panLimit, Limit tiltLimit,
            ImmersivePtzOperationsFactory operationsFactory, object presetProvider, object linkedPtzs)
        {
            _provider = provider;
            _panLimit = panLimit;
            _tiltLimit = tiltLimit;
            _operationsFactory = operationsFactory;
        }

        public Task PTZ(int? pan, int? tilt, int? zoom)
        {
            var controller = _provider?.TucsonController as TucsonController;
            ImmersiveView view = controller?.ImmersiveView;
            if (view == null)
            {
                return Task.CompletedTask;
            }
            double newZoom = view.Zoom;
            if (zoom > 0)
            {
                newZoom *= ZOOM_STEP;
            }
            else if (zoom < 0)
            {
                newZoom /= ZOOM_STEP;
            }
            using (IImmersivePtzOperations operations = _operationsFactory.Get(_provider))
            {
                return operations.SetAbsoluteCoords(
                    _panLimit.Clamp(view.Pan + (pan ?? 0) * PAN_TILT_STEP),
                    _tiltLimit.Clamp(view.Tilt + (tilt ?? 0) * PAN_TILT_STEP),
                    newZoom,
                    SubCell.Cell2);
            }
        }
    }
}
