/*
 * Maps call-up dialog commands onto the tab's currently selected cell. Queries report false and
 * commands do nothing when no cell is selected. The text-entry commands also need the cell's
 * CellCallUpDialog to exist. Showing or hiding the dialog is followed by a refresh-rate update,
 * which applies only to video cells.
 */
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Capabilities;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    using System.Windows.Input;

    internal class CellLayoutTabCapabilityCallUpDialog : CellLayoutTabCapability, ITabCapabilityCallUpDialog
    {
        public CellLayoutTabCapabilityCallUpDialog(TabViewModel tabViewModel) : base(tabViewModel)
        {
        }

        public bool IsDialogShowing()
        {
            // == true turns the null from a missing cell into false.
            return this.SelectedCell?.IsCellCallUpDialogVisible == true;
        }

        public bool IsMonitorSelectedInDialog()
        {
            // The property pattern also fails on null, so a monitor selection counts only while
            // the dialog is visible.
            return this.SelectedCell is { IsCellCallUpDialogVisible: true, IsCellCallUpMonitorSelected: true };
        }

        public void ShowDialog()
        {
            // The refresh-rate update runs as a continuation after the show task completes, and it
            // reads SelectedCell again at that time.
            this.SelectedCell?.ShowCellCallUpDialog(Key.None).ContinueWith(t =>
            {
                (this.SelectedCell as VideoCellViewModelBase)?.UpdateRefreshRate();
            });
        }

        public void CloseDialog()
        {
            if (this.SelectedCell != null)
            {
                // Hides first, then updates the refresh rate; non-video cells skip the update.
                this.SelectedCell.HideCellCallUpDialog();
                (this.SelectedCell as VideoCellViewModelBase)?.UpdateRefreshRate();
            }
        }

        public void Backspace()
        {
            this.SelectedCell?.CellCallUpDialog?.BackSpace();
        }

        public void MonitorSelect()
        {
            this.SelectedCell?.CellCallUpDialog?.MonitorSelect();
        }

        public void CellSelect()
        {
            this.SelectedCell?.CellCallUpDialog?.CellSelect();
        }

        public void JumpToTime()
        {
            this.SelectedCell?.JumpToTimeFromCallUpDialog();
        }

        public void GoToPreset()
        {
            this.SelectedCell?.GoToPresetFromDialog("");
        }

        public void AssignCamera()
        {
            this.SelectedCell?.AssignCameraFromDialog();
        }
    }
}
