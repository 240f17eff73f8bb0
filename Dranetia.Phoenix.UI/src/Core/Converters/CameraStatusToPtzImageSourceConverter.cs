/*
 * Picks the image for a PTZ toggle button from the camera's PTZ status. Ptz gives the active
 * image, and any other status gives the inactive one. A parameter of "Hover" switches to the hover
 * variant. The four images are looked up lazily from application resources and cached in the
 * backing fields.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Core.Converters
{
    internal class CameraStatusToPtzImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// These fields start as null and are filled on first use by the matching property getters.
        /// </summary>
        private ImageSource ptzActive;
        private ImageSource ptzInactive;
        private ImageSource ptzActiveHover;
        private ImageSource ptzInactiveHover;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null returns the inactive image; a null parameter selects the plain image below.
            if (value is null)
            {
                return PtzInactive;
            }
            // Only Ptz counts as active here. DigitalPtz, or any other status, shows the inactive
            // image.
            var isPtz = (CameraPtzStatus)value == CameraPtzStatus.Ptz;
            // The match is exact and case-sensitive. Any other parameter text gives the normal,
            // non-hover image.
            var hover = parameter?.ToString() == "Hover";

            if (isPtz)
            {
                return hover ? PtzActiveHover : PtzActive;
            }

            return hover ? PtzInactiveHover : PtzInactive;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only, so calling this throws.
            throw new NotImplementedException();
        }

        public ImageSource PtzActive
        {
            get
            {
                // While there is no Application.Current, the getter returns null without caching,
                // and the lookup is retried on the next access. Once found, the image is cached
                // for the life of the converter.
                if (ptzActive is null  && Application.Current != null)
                {
                    // FindResource throws if the key is missing, and the cast throws if the
                    // resource is not an ImageSource.
                    ptzActive = (ImageSource)Application.Current.FindResource("PtzActive");
                }
                return ptzActive;
            }
        }

        public ImageSource PtzInactive
        {
            get
            {
                if (ptzInactive is null && Application.Current != null)
                {
                    ptzInactive = (ImageSource)Application.Current.FindResource("PtzInactive");
                }
                return ptzInactive;
            }
        }

        public ImageSource PtzActiveHover
        {
            get
            {
                if (ptzActiveHover is null && Application.Current != null)
                {
                    ptzActiveHover = (ImageSource)Application.Current.FindResource("PtzActiveHover");
                }
                return ptzActiveHover;
            }
        }

        public ImageSource PtzInactiveHover
        {
            get
            {
                if (ptzInactiveHover is null && Application.Current != null)
                {
                    ptzInactiveHover = (ImageSource)Application.Current.FindResource("PtzInactiveHover");
                }
                return ptzInactiveHover;
            }
        }
    }
}
