/*
 * Adapts navigation and fullscreen commands to the monitor wall tab view model. Most members
 * forward directly. WantsJoystickOrKeyboardInput is derived from the view model's cell input mode,
 * and setting it calls ToggleNavigationInputMode only when the requested value differs from the
 * current one.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.Navigation;

using MonitorWallTabViewModel = Dranetia.Phoenix.UI.Tab.MonitorWallTab.MonitorWallTabViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab.Capabilities
{
    internal class MonitorWallTabCapabilityNavigation : MonitorWallTabCapabilityBase, ITabCapabilityNavigation
    {
        public MonitorWallTabCapabilityNavigation(MonitorWallTabViewModel tabViewModel)
            : base(tabViewModel)
        {
            // This goes through the setter, so building the capability toggles the view model's
            // input mode if it is currently LiveVideoMode. The base constructor has already stored
            // TabViewModel, which this call needs.
            WantsJoystickOrKeyboardInput = true;
        }

        public void ToggleNavigationInputMode()
        {
            TabViewModel.ToggleNavigationInputMode();
        }

        public void NavigateLeft()
        {
            TabViewModel.NavigateLeft();
        }

        public void NavigateRight()
        {
            TabViewModel.NavigateRight();
        }

        public void NavigateUp()
        {
            TabViewModel.NavigateUp();
        }

        public void NavigateDown()
        {
            TabViewModel.NavigateDown();
        }

        public void NavigateStop()
        {
            TabViewModel.NavigateStop();
        }

        public ICellInfo FindSelectedCell()
        {
            return TabViewModel.FindSelectedCell();
        }

        public CellInputMode GetCellInputMode()
        {
            return TabViewModel.GetCellInputMode();
        }

        public void RequestSelectCell(uint column, uint row, NavigationDirection navigationDirection)
        {
            TabViewModel.RequestSelectCell(column, row, navigationDirection);
        }

        public bool WantsJoystickOrKeyboardInput
        {
            // True for any cell input mode except LiveVideoMode.
            get => GetCellInputMode() != CellInputMode.LiveVideoMode;
            set
            {
                bool currentValue = GetCellInputMode() != CellInputMode.LiveVideoMode;
                // Example: the mode is LiveVideoMode, so currentValue is false; setting true
                // differs and triggers one toggle, while setting false does nothing.
                if (value != currentValue)
                {
                    ToggleNavigationInputMode();
                }
            }
        }

        public bool IsFullscreen()
        {
            return TabViewModel.IsFullscreen();
        }

        public void ToggleFullscreen()
        {
            TabViewModel.ToggleFullscreen();
        }
    }
}
