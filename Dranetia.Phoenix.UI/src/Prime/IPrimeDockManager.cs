/*
 * Defines how the prime view moves between host windows and a standalone window. It tracks the
 * current host, the last dock position and the window view model. When docking, the side defaults
 * to the enum default and doWindowRepositionLogic defaults to true.
 */
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Prime
{
    public interface IPrimeDockManager
    {
        void DockPrimeInTabWindow(ICanDockPrime dockCandidate, PrimeDockPosition side = default, bool doWindowRepositionLogic = true);
        PrimeWindow UndockPrimeToStandaloneWindow();
        bool IsPrimeHere(ICanDockPrime window);
        ICanDockPrime PrimeCurrentWindow { get; set; }
        bool IsPrimeDocked { get; }
        bool IsDragAndDockEnabled { get; }
        PrimeWindowViewModel PrimeWindowViewModel { get; set; }
        PrimeDockPosition GetPrimeDockPosition(ICanDockPrime window);
        PrimeDockPosition LastPrimeDockPosition { get; set; }
        bool SwapPrimeSide();
    }
}
