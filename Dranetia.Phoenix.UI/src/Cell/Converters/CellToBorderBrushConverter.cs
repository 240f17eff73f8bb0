/*
 * Chooses a cell's border brush from five bound values: PTZ status, streaming device type,
 * playback-mode flag, VCR mode and playback state. The PTZ status picks a base brush, then a
 * non-live VCR or playback state replaces it with the playback brush. The brushes are settable
 * properties, each preloaded from application resources when the converter is constructed.
 */
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Devices;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Determines the PTZ status of a camera and gives a CellPTZBorderBrush when 
    /// the camera is in PTZ mode.
    /// </summary>
    class CellToBorderBrushConverter : IMultiValueConverter
    {
        private const int NUM_VALUES = 5;
        public virtual object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A wrong value count throws instead of returning a fallback.
            if (values.Length != NUM_VALUES)
            {
                throw new ArgumentException(string.Format("{0} needs {1} values.", nameof(CellToBorderBrushConverter), NUM_VALUES));
            }

            // The as casts turn unset or wrongly typed values into null, so the comparisons below
            // are false instead of throwing.
            CameraPtzStatus? ptzStatus = values[0] as CameraPtzStatus?;
            StreamingDeviceType? deviceType = values[1] as StreamingDeviceType?;
            bool? isInPlaybackMode = values[2] as bool?;
            VcrMode? vcrMode = values[3] as VcrMode?;
            VcrMode? playbackState = values[4] as VcrMode?;

            Brush selectedBorderBrush = DefaultBorderBrush;

            // Example: Ptz status gives PTZBorderBrush whatever the device type; a null status
            // keeps DefaultBorderBrush.
            if(ptzStatus == CameraPtzStatus.Ptz)
            {
                selectedBorderBrush = PTZBorderBrush;
            }
            else if (ptzStatus == CameraPtzStatus.DigitalPtz)
            {
                // For DigitalPtz, Panoramic, Fisheye and Rotate180 devices get
                // DigitalPTZBorderBrush and all other device types get ImmersivePTZBorderBrush.
                if (deviceType == StreamingDeviceType.Panoramic || deviceType == StreamingDeviceType.Fisheye || deviceType == StreamingDeviceType.Rotate180)
                {
                    selectedBorderBrush = DigitalPTZBorderBrush;
                }
                else
                {
                    selectedBorderBrush = ImmersivePTZBorderBrush;
                }
            }

            // In playback mode only playbackState counts, otherwise only vcrMode counts; a null
            // flag skips both. Example: playback mode true with any non-Live playbackState gives
            // the playback brush, even over PTZ.
            if ((isInPlaybackMode == true && playbackState != null && playbackState != VcrMode.Live) ||
                (isInPlaybackMode == false && vcrMode != null && vcrMode != VcrMode.Live))
            {
                selectedBorderBrush = PlaybackBorderBrush;
            }

            return selectedBorderBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// FindResource throws if a key is missing, so the application and these resources must
        /// exist before the converter is created.
        /// </summary>
        public Brush DefaultBorderBrush { get; set; } = Application.Current.FindResource("CellBorderBrush") as Brush;
        public Brush PTZBorderBrush { get; set; } = Application.Current.FindResource("CellPTZBorderBrush") as Brush;
        public Brush DigitalPTZBorderBrush { get; set; } = Application.Current.FindResource("CellDigitalPTZBorderBrush") as Brush;
        /// <summary>
        /// Defaults to the same resource as DigitalPTZBorderBrush; the two differ only if one is
        /// set.
        /// </summary>
        public Brush ImmersivePTZBorderBrush { get; set; } = Application.Current.FindResource("CellDigitalPTZBorderBrush") as Brush;
        public Brush PlaybackBorderBrush { get; set; } = Application.Current.FindResource("CellPlaybackBorderBrush") as Brush;
    }
}
