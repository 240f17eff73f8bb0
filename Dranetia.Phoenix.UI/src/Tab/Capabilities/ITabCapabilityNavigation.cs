using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Navigation;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    /// <summary>
    /// Tab that supports joystick and keyboard cell navigation.
    /// </summary>
    public interface ITabCapabilityNavigation : ITabCapability
    {
        void NavigateLeft();

        void NavigateRight();

        void NavigateUp();

        void NavigateDown();

        /// <summary>
        /// Ends movement started by a Navigate call.
        /// </summary>
        void NavigateStop();

        /// <summary>
        /// When set, joystick and keyboard input go to this tab.
        /// </summary>
        bool WantsJoystickOrKeyboardInput { get; set; }

        ICellInfo FindSelectedCell();

        bool IsFullscreen();

        /// <summary>
        /// Requests that a cell in the grid be selected.  The grid will try to select the closest cell that can
        /// be found in the specified direction.
        /// </summary>
        /// <param name="column">The target column</param>
        /// <param name="row">The target row</param>
        /// <param name="navigationDirection">The direction that selection should move in to find the closest cell</param>
        void RequestSelectCell(uint column, uint row, NavigationDirection navigationDirection);
        /// <summary>
        /// Whether input goes to cell navigation or to the cell's content.
        /// </summary>
        CellInputMode GetCellInputMode();
        void ToggleNavigationInputMode();
        void ToggleFullscreen();
    }
}
