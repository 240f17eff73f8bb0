using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.Maps.Esri;
using Dranetia.Phoenix.Maps.Models;
using Dranetia.Serenity.Enums;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    public class MapControllerFactoryTests
    {
        [WpfFact]
        public void CreateController_PicksEsriByProviderAndNothingForMapsNoEngineShows()
        {
            var factory = new MapControllerFactory();

            // The provider text "ESRI" picks the Esri engine. An empty provider and a null model
            // both get NullMapController rather than an exception.
            Assert.IsType<EsriMapController>(factory.CreateController(new MapDrawingModel("w", "World", "ESRI", DrawingImageType.DWG, null)));
            Assert.IsType<NullMapController>(factory.CreateController(new MapDrawingModel("r", "Raster", "", DrawingImageType.PNG, null)));
            Assert.IsType<NullMapController>(factory.CreateController(null));
        }
    }
}
