/*
 * Picks the tooltip for a toggle button that switches one camera PTZ mode on or off. The bound
 * value is the camera's current PTZ status, and the converter parameter names the mode the button
 * controls. When they match, the tooltip offers to deactivate that mode; otherwise it offers to
 * activate it.
 */
using System.Globalization;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Core.Converters
{
    public class CameraPtzStatusToToolTipConverter : System.Windows.Data.IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Both the value and the parameter must be CameraPtzStatus values. If either is not,
            // Binding.DoNothing leaves the target's current tooltip unchanged.
            if (value is CameraPtzStatus enumValue && parameter is CameraPtzStatus compareValue)
            {
                switch (compareValue)
                {
                    // For example, with parameter Ptz and value DigitalPtz, this returns the
                    // "activate PTZ" text, because the camera is not in the mode this button
                    // controls.
                    case CameraPtzStatus.Ptz:
                        return enumValue == CameraPtzStatus.Ptz ? PhoenixStrings.DeactivatePTZModeTooltip : PhoenixStrings.ActivatePTZModeTooltip;

                    case CameraPtzStatus.DigitalPtz:
                        return enumValue == CameraPtzStatus.DigitalPtz ? PhoenixStrings.DeactivateDigitalPTZModeTooltip : PhoenixStrings.ActivateDigitalPTZModeTooltip;
                }
            }

            // This is also reached when the parameter is any CameraPtzStatus other than Ptz or
            // DigitalPtz.
            return System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>
        /// The binding is one-way only, so calling this throws.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        #endregion Implementation of IValueConverter
    }
}
