/*
 * Adapts call-up dialog commands to the monitor wall tab view model. IsDialogShowing is the guard
 * for most actions. Backspace, monitor select, cell select, jump to time, go to preset and assign
 * camera do nothing unless the dialog overlay is visible. Showing and closing the dialog are
 * forwarded without that check.
 */
using Dranetia.Phoenix.UI.Tab.Capabilities;

using MonitorWallTabViewModel = Dranetia.Phoenix.UI.Tab.MonitorWallTab.MonitorWallTabViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab.Capabilities
{
    internal class MonitorWallTabCapabilityCallUpDialog : MonitorWallTabCapabilityBase, ITabCapabilityCallUpDialog
    {
        public MonitorWallTabCapabilityCallUpDialog(MonitorWallTabViewModel tabViewModel)
            : base(tabViewModel)
        {
        }

        public bool IsDialogShowing()
        {
            // The dialog counts as showing only when it exists and its cell call-up overlay is
            // visible. A null CallUpDialog yields false instead of throwing.
            return TabViewModel.CallUpDialog != null
                   && TabViewModel.CallUpDialog.IsCellCallUpOverlayVisible;
        }

        public bool IsMonitorSelectedInDialog()
        {
            // A monitor counts as selected when the dialog is showing and its MonitorNumber is
            // neither null nor empty.
            return IsDialogShowing()
                   && !string.IsNullOrEmpty(TabViewModel.CallUpDialog.MonitorNumber);
        }

        public void ShowDialog()
        {
            TabViewModel.ShowCallUpDialog();
        }

        public void CloseDialog()
        {
            TabViewModel.CloseCallUpDialog();
        }

        public void Backspace()
        {
            if (IsDialogShowing())
            {
                TabViewModel.CallUpDialog.BackSpace();
            }
        }

        public void MonitorSelect()
        {
            if (IsDialogShowing())
            {
                TabViewModel.CallUpDialog.MonitorSelect();
            }
        }

        public void CellSelect()
        {
            if (IsDialogShowing())
            {
                TabViewModel.CallUpDialog.CellSelect();
            }
        }

        public void JumpToTime()
        {
            if (IsDialogShowing())
            {
                TabViewModel.JumpToTimeFromCallUpDialog();
            }
        }

        public void GoToPreset()
        {
            if (IsDialogShowing())
            {
                // Forwards an empty string as the preset argument.
                TabViewModel.GoToPresetFromCallUpDialog(string.Empty);
            }
        }

        public void AssignCamera()
        {
            if (IsDialogShowing())
            {
                TabViewModel.AssignCameraFromCallUpDialog();
            }
        }
    }
}
