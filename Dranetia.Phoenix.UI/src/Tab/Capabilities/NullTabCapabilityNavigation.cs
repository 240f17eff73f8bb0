/*
 * Null navigation capability: queries return null, false or the navigation input mode, and every
 * command is a no-op. WantsJoystickOrKeyboardInput discards writes and always reads false.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Navigation;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public class NullTabCapabilityNavigation : NullTabCapability, ITabCapabilityNavigation
    {
        public ICellInfo FindSelectedCell()
        {
            return null;
        }

        public void ToggleNavigationInputMode()
        {
        }

        /// <summary>
        /// Returns NavigationInputMode rather than failing, the same default the cell layout
        /// version gives when no cell is selected.
        /// </summary>
        public CellInputMode GetCellInputMode()
        {
            return CellInputMode.NavigationInputMode;
        }

        public void RequestSelectCell(uint column, uint row, NavigationDirection navigationDirection)
        {
        }

        public bool WantsJoystickOrKeyboardInput { get => false; set { } }
        public void NavigateDown()
        {
        }

        public void NavigateLeft()
        {
        }

        public void NavigateRight()
        {
        }

        public void NavigateStop()
        {
        }

        public void NavigateUp()
        {
        }

        public bool IsFullscreen()
        {
            return false;
        }

        public void ToggleFullscreen()
        {
        }
    }
}
