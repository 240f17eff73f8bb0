/*
 * Holds what a digital PTZ component works on: the element provider and the viewport. Resolution
 * and zoom are pass-throughs to ViewPort, and Video and ID are read from the provider's element on
 * each access. Replacing ViewPort changes what every property reads.
 */
using System.Windows;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Phoenix.Interfaces.Overlays;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public class DigitalPtzContext {

        private readonly IHaveElement _elementProvider;

        public IVideoable Video => this._elementProvider.Element.Video;

        public IViewPort ViewPort { get; set; }

        public Size VideoResolution {
            get => ViewPort.VideoResolution;
            set => ViewPort.VideoResolution = value;
        }

        /// <summary>
        /// Despite its name this is the viewport's zoom level (1 is unzoomed in
        /// DigitalZoomComponent), not a percentage.
        /// </summary>
        public double CurrentZoomPercentage {
            get => ViewPort.ZoomLevel;
            set => ViewPort.ZoomLevel = value;
        }

        public int ID => this._elementProvider.ID;

        public DigitalPtzContext(IHaveElement elementProvider, IViewPort viewPort) {
            this._elementProvider = elementProvider;
            this.ViewPort = viewPort;
        }

    }

}
