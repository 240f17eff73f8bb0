/*
 * Tab capability for a call-up dialog: it reports whether the dialog is open or has a monitor
 * selected, shows or closes it, and passes input actions to it.
 */
namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public interface ITabCapabilityCallUpDialog : ITabCapability
    {
        bool IsDialogShowing();

        bool IsMonitorSelectedInDialog();

        void ShowDialog();

        void CloseDialog();

        void Backspace();
        void MonitorSelect();
        void CellSelect();

        void JumpToTime();

        void GoToPreset();

        void AssignCamera();
    }
}
