/*
 * WPF value converter that picks an 18x18 icon for a DrawingImageType. The binding parameter
 * chooses between the normal and the active variant. Each of the six icons is looked up in the
 * application's resources the first time it is needed, then cached in its field, so later
 * conversions reuse the same ImageSource.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix.Maps.Converters
{
    public class MapTypeToImageSourceConverter : IValueConverter
    {
        private ImageSource _worldIcon;
        private ImageSource _dwgIcon;
        private ImageSource _rasterIcon;

        private ImageSource _worldIconActive;
        private ImageSource _dwgIconActive;
        private ImageSource _rasterIconActive;

        /// <summary>
        /// Lazy lookup: ?? assigns the field only while it is still null. FindResource throws if
        /// the key is missing from the application's resources.
        /// </summary>
        private ImageSource WorldIcon => _worldIcon ?? (_worldIcon = (ImageSource)Application.Current.FindResource("MapWorld18x18C1"));
        private ImageSource RasterIcon => _rasterIcon ?? (_rasterIcon = (ImageSource)Application.Current.FindResource("MapRaster18x18C1"));
        private ImageSource DwgIcon => _dwgIcon ?? (_dwgIcon = (ImageSource)Application.Current.FindResource("MapDwg18x18C1"));
        private ImageSource WorldIconActive => _worldIconActive ?? (_worldIconActive = (ImageSource)Application.Current.FindResource("MapWorld18x18ActiveA"));
        private ImageSource RasterIconActive => _rasterIconActive ?? (_rasterIconActive = (ImageSource)Application.Current.FindResource("MapRaster18x18ActiveA"));
        private ImageSource DwgIconActive => _dwgIconActive ?? (_dwgIconActive = (ImageSource)Application.Current.FindResource("MapDwg18x18ActiveA"));

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DrawingImageType mapType)
            {
                // The icon properties go through Application.Current, so without an application
                // object no icon is returned.
                if (Application.Current == null) return null;

                // Convert.ToBoolean accepts a bool or a string such as "True". A null parameter
                // gives false, so the normal icon is the default. A string that does not parse
                // throws.
                var isActive = System.Convert.ToBoolean(parameter);
                switch (mapType)
                {
                    case DrawingImageType.ESRI:
                        return isActive ? WorldIconActive : WorldIcon;
                    case DrawingImageType.Raster:
                    // Raster and ImageLayer share the raster icons. Any other enum value falls out
                    // of the switch and returns null.
                    case DrawingImageType.ImageLayer:
                        return isActive ? RasterIconActive : RasterIcon;
                    case DrawingImageType.DWG:
                        return isActive ? DwgIconActive : DwgIcon;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are possible; going back from an image to a type throws.
            throw new NotSupportedException();
        }
    }
}
