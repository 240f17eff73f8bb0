/*
 * Null sequencing and call-up dialog capabilities for tabs that support neither feature. Every
 * query returns false and every command does nothing. Both classes inherit IsSupported false from
 * NullTabCapability, so a tab can hold them in place of a real capability and callers can invoke
 * them without null checks.
 */
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab.CellLayoutTab;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Tab.SyncPlayback;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    /// <summary>
    /// Reports no live sequence, and Next and Previous return without doing anything.
    /// </summary>
    public class NullTabCapabilitySequencing : NullTabCapability, ITabCapabilitySequencing
    {
        public bool IsLiveSequence()
        {
            return false;
        }

        public void Next()
        {
        }

        public void Previous()
        {
        }
    }
}
namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    /// <summary>
    /// Both dialog queries return false, so callers see a dialog that is not shown and has no
    /// monitor selected. The eight dialog commands do nothing.
    /// </summary>
    public class NullTabCapabilityCallUpDialog : NullTabCapability, ITabCapabilityCallUpDialog
    {
        public bool IsDialogShowing()
        {
            return false;
        }

        public bool IsMonitorSelectedInDialog()
        {
            return false;
        }

        public void ShowDialog()
        {
        }

        public void CloseDialog()
        {
        }

        public void Backspace()
        {
        }

        public void MonitorSelect()
        {
        }

        public void CellSelect()
        {
        }

        public void JumpToTime()
        {
        }

        public void GoToPreset()
        {
        }

        public void AssignCamera()
        {
        }
    }
}
