using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Prime
{
    /// <summary>
    /// The standalone window as a place for the side panel: the panel fills the whole window, so
    /// there is no side to indicate.
    /// </summary>
    public partial class PrimeWindow
    {
        public void DisplayDockIndicator(PrimeDockPosition side)
        {
        }

        public void HideDockIndicator()
        {
        }

        public void PlacePrime(PrimeView primeView, PrimeDockPosition side, bool doWindowRepositionLogic = true)
        {
            root.Child = primeView;
            PrimeDockPosition = side;
        }
    }
}
