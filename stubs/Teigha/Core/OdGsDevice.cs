// Stand-in for the Teigha (ODA) SDK: a graphics device with its views; it renders nothing and has no Direct3D surface.
using System.Collections.Generic;

namespace Teigha.Core
{
    public class OdGsDevice : OdRxObject
    {
        private readonly OdRxDictionary _properties = new OdRxDictionary();
        private readonly List<OdGsView> _views = new List<OdGsView>();
        private int _width = 300;
        private int _height = 300;

        public uint BackgroundColor { get; private set; }

        public OdRxDictionary properties() => _properties;

        public void setBackgroundColor(uint color) => BackgroundColor = color;

        /// <summary>
        /// The palette is ignored here, while the SDK device uses it to turn colour indices into
        /// colours.
        /// </summary>
        public void setLogicalPalette(uint[] palette, int numColors)
        {
        }

        public void setUserGiContext(object context)
        {
        }

        public int numViews() => _views.Count;

        public OdGsView viewAt(int index) => _views[index];

        internal OdGsView AddView()
        {
            var view = new OdGsView { DeviceWidth = _width, DeviceHeight = _height };
            _views.Add(view);
            return view;
        }

        public void invalidate()
        {
        }

        public bool isValid() => true;

        public void onSize(OdGsDCRect rect)
        {
            _width = rect.Width;
            _height = rect.Height;
            foreach (var view in _views)
            {
                view.DeviceWidth = _width;
                view.DeviceHeight = _height;
            }
        }

        /// <summary>
        /// Nothing is drawn.
        /// </summary>
        public void update(OdGsDCRect rect)
        {
        }
    }
}
