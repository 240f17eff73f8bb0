// Stand-in for the Teigha (ODA) SDK: SDK initialisation (refused: no activation) and layout view setup.
using Teigha.Core;

namespace Teigha.TD
{
    public static class TD_Db
    {
        /// <summary>
        /// No activation can be checked here, so initialisation is refused.
        /// </summary>
        public static void odInitialize(RxSystemServicesImpl systemServices)
        {
            throw new OdError("eNotActivated: the ODA SDK activation was refused");
        }

        /// <summary>
        /// Adds a view to the device showing the model space extents.
        /// </summary>
        public static OdGsDevice setupActiveLayoutViews(OdGsDevice device, OdGiContextForDbDatabase context)
        {
            var view = device.numViews() > 0 ? device.viewAt(0) : device.AddView();
            var extents = context.getDatabase().ModelSpaceExtents();
            if (extents.isValidExtents())
            {
                var min = extents.minPoint();
                var max = extents.maxPoint();
                view.ShowWorldBox(min.x, min.y, max.x, max.y);
            }
            else
            {
                view.ShowWorldBox(0, 0, 100, 100);
            }

            return device;
        }
    }
}
