/*
 * Chooses a cell's border brush from its remote-control input mode and streaming device type. The
 * navigation brush is the default and is also used when the mode is missing, unset or not one of
 * the four handled cases. Digital mode picks between immersive and digital PTZ brushes by device
 * type. Brushes are settable properties preloaded from application resources at construction.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Interfaces.Devices;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Based on whether the cell has focus and is Selected and its remote control
    /// input mode and the device type.  Outputs the brush to use.  Use with all
    /// the available data in your control.
    /// </summary>
    class RemoteControlInputModeToBorderBrushConverter : IMultiValueConverter
    {
        private const int NUM_VALUES = 2;
        public virtual object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two values are required: the input mode, then the device type; any other
            // count throws.
            if (values.Length != NUM_VALUES)
            {
                throw new ArgumentException(string.Format("{0} needs {1} values.", nameof(RemoteControlInputModeToBorderBrushConverter), NUM_VALUES));
            }
            // The as casts give null for unset or wrongly typed values, which falls through to the
            // navigation brush.
            MonitorCellInputMode? sceneRemoteControlInputMode = values[0] as MonitorCellInputMode?;
            StreamingDeviceType? deviceType = values[1] as StreamingDeviceType?;

            Brush selectedBorderBrush = NavigationBorderBrush;

            if (sceneRemoteControlInputMode.HasValue)
            {
                switch (sceneRemoteControlInputMode.Value)
                {
                    case MonitorCellInputMode.Digital:
                        // Panoramic, Fisheye and Rotate180 get ImmersivePTZBorderBrush; other or
                        // null device types get DigitalPTZBorderBrush.
                        if (deviceType == StreamingDeviceType.Panoramic || deviceType == StreamingDeviceType.Fisheye || deviceType == StreamingDeviceType.Rotate180)
                        {
                            selectedBorderBrush = ImmersivePTZBorderBrush;
                        }
                        else
                        {
                            selectedBorderBrush = DigitalPTZBorderBrush;
                        }
                        break;
                    // Matches the default brush but is listed so each handled mode names its
                    // brush.
                    case MonitorCellInputMode.Navigation:
                        selectedBorderBrush = NavigationBorderBrush;
                        break;
                    case MonitorCellInputMode.Playback:
                        selectedBorderBrush = PlaybackBorderBrush;
                        break;
                    case MonitorCellInputMode.PTZ:
                        selectedBorderBrush = PTZBorderBrush;
                        break;
                }
            }
            

            return selectedBorderBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// FindResource throws if the key is missing, so each resource must exist when the
        /// converter is constructed.
        /// </summary>
        public Brush NavigationBorderBrush { get; set; } = Application.Current.FindResource("CellRemoteSelectedBorderBrush") as Brush;
        public Brush PTZBorderBrush { get; set; } = Application.Current.FindResource("CellPTZBorderBrush") as Brush;
        public Brush DigitalPTZBorderBrush { get; set; } = Application.Current.FindResource("CellDigitalPTZBorderBrush") as Brush;
        /// <summary>
        /// Uses the same resource key as DigitalPTZBorderBrush, so the two look the same unless one
        /// is replaced.
        /// </summary>
        public Brush ImmersivePTZBorderBrush { get; set; } = Application.Current.FindResource("CellDigitalPTZBorderBrush") as Brush;
        public Brush PlaybackBorderBrush { get; set; } = Application.Current.FindResource("CellPlaybackBorderBrush") as Brush;
    }
}
