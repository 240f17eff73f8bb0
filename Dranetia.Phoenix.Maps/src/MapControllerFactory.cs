/*
 * Chooses a controller for a drawing model. A null model falls back to the do-nothing controller,
 * an "esri" provider gets the Esri controller, three image types get the Oda controller, and
 * anything else gets the do-nothing controller.
 */
using Dranetia.Phoenix.Maps.Esri;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Phoenix.Maps.Oda;
using Dranetia.Serenity.Enums;
using System;

namespace Dranetia.Phoenix.Maps
{
    public class MapControllerFactory : IMapControllerFactory
    {
        public IMapController CreateController(MapDrawingModel mapModel)
        {
            if (mapModel == null)
            {
                return new NullMapController();
            }

            // The provider is checked before the image type, so an esri model gets the Esri
            // controller whatever its image type.
            if (mapModel.Provider.Equals("esri", StringComparison.InvariantCultureIgnoreCase))
            {
                return new EsriMapController();
            }

            if (mapModel.ImageType == DrawingImageType.Drawing ||
                mapModel.ImageType == DrawingImageType.Europe2013 ||
                mapModel.ImageType == DrawingImageType.Common2013)
            {
                return new OdaMapController();
            }

            return new NullMapController();
        }
    }
}
