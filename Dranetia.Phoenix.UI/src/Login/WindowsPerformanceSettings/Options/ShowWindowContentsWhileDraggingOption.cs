/*
 * Controls whether full window contents are shown while dragging. Unlike its sibling options, it
 * treats the enabled state as optimal.
 */
using Dranetia.Phoenix.Common.Windows;
using System.Runtime.InteropServices;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options
{
    public class ShowWindowContentsWhileDraggingOption : Win32PerformanceOption
    {
        private const bool OPTIMAL_SHOWWINDOWCONTENTSWHILEDRAGGING = true;

        protected override SPI GetOption => SPI.GetDragFullWindows;
        protected override SPI SetOption => SPI.SetDragFullWindows;
        public override bool OptimalValue => OPTIMAL_SHOWWINDOWCONTENTSWHILEDRAGGING;

        public override bool CurrentValue
        {
            get
            {
                bool param = false;
                Win32.SystemParametersInfo(GetOption, 0, ref param, SPIF.None);
                Marshal.GetLastWin32Error();

                return param;
            }
            set
            {
                // This parameter takes its flag in the uiParam argument, so the setter passes 1 or
                // 0 there as well as the value itself. It also persists and broadcasts the change,
                // as the base class does.
                Win32.SystemParametersInfo(SetOption,
                    (uint)(value == true ? 1 : 0),
                    value,
                    SPIF.UpdateIniFile | SPIF.SendChange);

                Marshal.GetLastWin32Error();
            }
        }
    }
}
