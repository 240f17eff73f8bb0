/*
 * Defines a window that can host the prime view. It shows or hides a dock indicator for a side,
 * places or removes the view, and exposes its Left position and its dock side.
 */
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Prime
{
    public interface ICanDockPrime
    {
        void DisplayDockIndicator(PrimeDockPosition side);
        void HideDockIndicator();
        void PlacePrime(PrimeView primeView, PrimeDockPosition side, bool doWindowRepositionLogic = true);
        bool Activate();
        bool RemovePrime(PrimeView primeView);
        double Left { get; set; }
        PrimeDockPosition PrimeDockPosition { get; set; }
    }
}
