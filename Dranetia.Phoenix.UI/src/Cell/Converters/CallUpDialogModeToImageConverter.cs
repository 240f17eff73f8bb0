/*
 * Picks a DrawingImage for one call-up dialog mode button. The converter parameter names the
 * button's mode and the bound value is the dialog's current mode. The image comes from
 * _activeImages when they match and from _normalImages otherwise. The chosen key is then looked up
 * in Application.Current.Resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class CallUpDialogModeToImageConverter : IValueConverter
    {
        /// <summary>
        /// Both tables list the same three modes; a mode missing from them makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<CallUpDialogMode, string> _normalImages = new Dictionary<CallUpDialogMode, string>
        {
            { CallUpDialogMode.CameraCallUp, "DeviceFixed28x14B1Image" },
            { CallUpDialogMode.JumpToTime,   "AlertTime24x24B1Image"   },
            { CallUpDialogMode.TriggerPreset,"Crosshairs28x28B1Image"  },
        };

        private static readonly Dictionary<CallUpDialogMode, string> _activeImages = new Dictionary<CallUpDialogMode, string>
        {
            { CallUpDialogMode.CameraCallUp, "DeviceFixed28x14B3Image" },
            { CallUpDialogMode.JumpToTime,   "AlertTime24x24B3Image"   },
            { CallUpDialogMode.TriggerPreset,"Crosshairs28x28B3Image"  },
        };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In the designer the bound value is ignored and the normal image is shown, but the
            // parameter must still cast to CallUpDialogMode.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return (DrawingImage)Application.Current.Resources[_normalImages[(CallUpDialogMode)parameter]];
            }

            if (!(value is CallUpDialogMode))
            {
                throw new ArgumentException("Supply a CallUpDialogMode value.");
            }

            if (!(parameter is CallUpDialogMode))
            {
                throw new ArgumentException("Supply a CallUpDialogMode parameter.");
            }

            var currentMode = (CallUpDialogMode)value;
            var parameterMode = (CallUpDialogMode)parameter;
            // Example: value JumpToTime with parameter JumpToTime gives "AlertTime24x24B3Image";
            // parameter TriggerPreset gives "Crosshairs28x28B1Image".
            var imageKey = (currentMode == parameterMode) ? _activeImages[parameterMode] : _normalImages[parameterMode];

            // The cast throws if the resource under this key is not a DrawingImage.
            return (DrawingImage)Application.Current.Resources[imageKey];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
