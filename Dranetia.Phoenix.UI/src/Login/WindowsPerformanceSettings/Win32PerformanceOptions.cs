/*
 * Bases for boolean options held as Windows system parameters. Subclasses name the get and set
 * codes, and CurrentValue calls SystemParametersInfo with them. Win32PerformanceOption passes a
 * plain bool, while Win32AnimationPerformanceOption passes an ANIMATIONINFO struct for the
 * animation parameters.
 */
using Dranetia.Phoenix.Common.Windows;
using System.Runtime.InteropServices;
using ANIMATIONINFO = Dranetia.Phoenix.Common.Windows.ANIMATIONINFO;

namespace Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings
{
    public abstract class Win32AnimationPerformanceOption : Win32PerformanceOption
    {
        public override bool CurrentValue
        {
            get
            {
                var param = new ANIMATIONINFO(false);
                // The struct's size goes in as uiParam, and the flag comes back in DoAnimate.
                Win32.SystemParametersInfo(GetOption, param.cbSize, ref param, SPIF.None);
                Marshal.GetLastWin32Error();

                return param.DoAnimate;
            }
            set
            {
                var param = new ANIMATIONINFO(value);
                Win32.SystemParametersInfo(SetOption, param.cbSize, ref param, SPIF.UpdateIniFile | SPIF.SendChange);
                Marshal.GetLastWin32Error();
            }
        }
    }

	public abstract class Win32PerformanceOption : PerformanceOption<bool>
	{
        protected abstract SPI GetOption { get; }
        protected abstract SPI SetOption { get; }

		public override bool CurrentValue
		{
			get
			{
				var param = false;
				Win32.SystemParametersInfo(GetOption, 0, ref param, SPIF.None);
				Marshal.GetLastWin32Error();

				return param;
			}
			set
			{
                // UpdateIniFile stores the change in the user profile, and SendChange broadcasts
                // it to running windows.
                Win32.SystemParametersInfo(SetOption, 0, value, SPIF.UpdateIniFile | SPIF.SendChange);
				Marshal.GetLastWin32Error();
			}
		}
	}
}
