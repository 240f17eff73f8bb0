/*
 * Maps a device state string to a status icon for WPF bindings: online in any letter case yields
 * the OK icon and offline the warning icon, anything else null. Each icon is looked up once in the
 * application resources, frozen and cached in a static field shared by all converter instances.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Dynamic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DeviceStateIconConverter : IValueConverter
    {
        private static DrawingImage _onlineIcon;
        private static DrawingImage OnlineIcon
        {
            get
            {
                // The lookup happens on first use, so Application.Current and its resources must
                // be available by then.
                if (_onlineIcon == null)
                {
                    _onlineIcon = Application.Current.Resources["OkStatusIcon"] as DrawingImage;
                    // Freezing makes the shared image read-only, so the one cached instance can be
                    // reused by every binding and across threads.
                    if (_onlineIcon.CanFreeze)
                        _onlineIcon.Freeze();
                }

                return _onlineIcon;
            }
        }

        private static DrawingImage _offlineIcon;
        private static DrawingImage OfflineIcon
        {
            get
            {
                if (_offlineIcon == null)
                {
                    _offlineIcon = Application.Current.Resources["Warning16x14WarnAImage"] as DrawingImage;
                    if (_offlineIcon.CanFreeze)
                        _offlineIcon.Freeze();
                }

                return _offlineIcon;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = value as string;
            if (!string.IsNullOrEmpty(state))
            {
                // Both sides are lowercased before comparing, so Online, ONLINE and online all
                // match.
                if (state.ToLowerInvariant() == "Online".ToLower())
                {
                    return OnlineIcon;
                }

                if (state.ToLowerInvariant() == "Offline".ToLowerInvariant())
                {
                    return OfflineIcon;
                }
            }
            // Null, empty, non-string and unknown states return null, so no icon is shown.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
