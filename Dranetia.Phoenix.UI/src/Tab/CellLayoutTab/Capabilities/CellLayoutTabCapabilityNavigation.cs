/*
 * Routes navigation input for a cell layout tab. Grid movement and the navigation input-mode
 * toggle go to the TabViewModel. Joystick and keyboard capture, input mode and fullscreen are read
 * from or written to the selected cell. With no cell selected, queries fall back to false, null or
 * NavigationInputMode, and cell-level commands do nothing.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Capabilities;
using Dranetia.Phoenix.UI.Tab.Navigation;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilityNavigation : CellLayoutTabCapability, ITabCapabilityNavigation
    {
        public CellLayoutTabCapabilityNavigation(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public void ToggleNavigationInputMode()
        {
            this.TabViewModel.ExecuteToggleNavigationInputMode();
        }

        public bool WantsJoystickOrKeyboardInput
        {
            // Reads false when no cell is selected.
            get => this.SelectedCell?.WantsJoystickOrKeyboardInput ?? false;
            set
            {
                // Reads SelectedCell once so that both writes below go to the same cell, since
                // each access queries the tab again.
                var cellViewModel = this.SelectedCell;
                if (cellViewModel != null)
                {
                    // Assigns only on a change, leaving the cell untouched when it already holds
                    // the value.
                    if (cellViewModel.WantsJoystickOrKeyboardInput != value)
                    {
                        cellViewModel.WantsJoystickOrKeyboardInput = value;
                    }

                    // Turning capture off resets the cell's last input mode to navigation, even
                    // when capture was already off. GetCellInputMode then reports
                    // NavigationInputMode for that cell.
                    if (!value)
                    {
                        cellViewModel.LastInputMode = CellInputMode.NavigationInputMode;
                    }
                }
            }
        }

        public ICellInfo FindSelectedCell()
        {
            var selectedCellViewModel = this.TabViewModel.GetSelectedCellViewModel();
            // Copies the selected cell's row, column, span and maximized state into a new CellInfo
            // snapshot, so later changes to the cell are not reflected in it. Returns null when
            // nothing is selected.
            return selectedCellViewModel != null
                ? new CellInfo
                {
                    Row = selectedCellViewModel.CellDefinition.Row,
                    Column = selectedCellViewModel.CellDefinition.Column,
                    Height = selectedCellViewModel.CellDefinition.Height,
                    Width = selectedCellViewModel.CellDefinition.Width,
                    IsMaximizedCellActivated = selectedCellViewModel.IsMaximizedCellActivated
                }
                : null;
        }

        public CellInputMode GetCellInputMode()
        {
            // Defaults to NavigationInputMode when no cell is selected.
            return this.TabViewModel.GetSelectedCellViewModel()?.LastInputMode ?? CellInputMode.NavigationInputMode;
        }

        public void RequestSelectCell(uint column, uint row, NavigationDirection navigationDirection)
        {
        }

        public void NavigateDown()
        {
            this.TabViewModel.NavigateDown();
        }

        public void NavigateLeft()
        {
            this.TabViewModel.NavigateLeft();
        }

        public void NavigateRight()
        {
            this.TabViewModel.NavigateRight();
        }

        public void NavigateStop()
        {
            this.TabViewModel.NavigateStop();
        }

        public void NavigateUp()
        {
            this.TabViewModel.NavigateUp();
        }

        public bool IsFullscreen()
        {
            // Fullscreen here means the selected cell's maximized state; ToggleFullscreen flips it
            // on that same cell.
            return this.SelectedCell?.IsMaximizedCellActivated ?? false;
        }

        public void ToggleFullscreen()
        {
            this.SelectedCell?.ToggleFullscreen();
        }
    }
}
