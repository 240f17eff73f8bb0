/*
 * Picks a small icon for a data source in a binding. Audio sources get the audio icon, and PTZ and
 * the immersive device types get their own icons. Everything else gets the fixed camera icon,
 * including a null source or one without device info. Each icon is looked up in application
 * resources on first use and cached in its field.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    public class BookmarkSourceIconConverter : IValueConverter
    {
        private ImageSource _audioIcon;
        private ImageSource _fixedCameraIcon;
        private ImageSource _ptzCameraIcon;
        private ImageSource _immersiveCameraIcon;

        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var source = value as ISerDataSource;
            ImageSource imageSource = null;
            // Checked first so DeviceInfo is never read while null. An audio source with no device
            // info therefore still shows the fixed camera icon.
            if (source == null || source.DeviceInfo == null)
            {
                imageSource = FixedCameraIcon;
            }
            else if (source.DataSourceType == DataSourceType.Audio)
            {
                imageSource = AudioIcon;
            }
            else
            {
                switch (source.DeviceInfo.DeviceType)
                {
                    case StreamingDeviceType.Ptz:
                        imageSource = PtzCameraIcon;
                        break;
                    case StreamingDeviceType.ImmersiveWallMount:
                    case StreamingDeviceType.ImmersiveCeilingMount:
                    case StreamingDeviceType.Immersive:
                        imageSource = ImmersiveCameraIcon;
                        break;
                    default:
                        imageSource = FixedCameraIcon;
                        break;
                }
            }

            return imageSource;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The converter works one way only.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fills the cache through a ref to the caching field. It returns null when no Application
        /// is running, and also when the lookup throws for a missing key, which is logged. Because
        /// the field then stays null, the lookup is tried again on the next access.
        /// </summary>
        private ImageSource GetImage(ref ImageSource imageSource, string resourceKey)
        {
            if (imageSource == null && Application.Current != null)
            {
                try
                {
                    imageSource = Application.Current.FindResource(resourceKey) as ImageSource;
                }
                catch (Exception exc)
                {
                    Log.DebugException(exc);
                }
            }
            return imageSource;
        }

        public ImageSource AudioIcon => GetImage(ref _audioIcon, "AudioLoud16x16C1Image");
        public ImageSource FixedCameraIcon => GetImage(ref _fixedCameraIcon, "DeviceFixed20x10C1Image");
        public ImageSource PtzCameraIcon => GetImage(ref _ptzCameraIcon, "DevicePtz15x18C1Image");
        public ImageSource ImmersiveCameraIcon => GetImage(ref _immersiveCameraIcon, "DevicePano16x16C1Image");
    }
}
