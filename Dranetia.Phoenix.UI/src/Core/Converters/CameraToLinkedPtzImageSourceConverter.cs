/*
 * Picks the image for a linked-PTZ button from whether the camera is linked and from the button's
 * visual state. The first multi-binding value is the linked flag. The converter parameter, given
 * as an ImageState or as its name, selects hover, pressed or normal. The six images are resolved
 * from application resources when each converter instance is created.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Core.Converters
{
    public class CameraToLinkedPtzImageSourceConverter : IMultiValueConverter
    {
        /// <summary>
        /// The initializers run for each instance, before any setter. Application.Current must
        /// exist, and each key must be present, because FindResource throws on a missing key. The
        /// properties can still be reassigned afterwards, for example from XAML.
        /// </summary>
        public ImageSource LinkedPtzActiveNormalImage { get; set; } = GetImage("DevicePtzLink20x18Mode1AImage");
        public ImageSource LinkedPtzActiveHoverImage { get; set; } = GetImage("DevicePtzLink20x18Mode1B1Image");
        /// <summary>
        /// The active and inactive pressed states share the same resource key, so pressing looks
        /// the same whether or not the camera is linked.
        /// </summary>
        public ImageSource LinkedPtzActivePressedImage { get; set; } = GetImage("DevicePtzLink20x18ActiveAImage");
        public ImageSource LinkedPtzInactiveNormalImage { get; set; } = GetImage( "DevicePtzLink20x18B1Image");
        public ImageSource LinkedPtzInactiveHoverImage { get; set; } = GetImage("DevicePtzLink20x18AImage");
        public ImageSource LinkedPtzInactivePressedImage { get; set; } = GetImage("DevicePtzLink20x18ActiveAImage");

        private static ImageSource GetImage(string key)
        {
            return Application.Current.FindResource(key) as ImageSource;
        }
        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Position 0 is read as a nullable bool with null as the fallback. Null makes the
            // converter return DoNothing below.
            var isLinked = values.ExtractValue<bool?>(0, null);
            ImageState imageState;

            if (parameter is ImageState imageType)
            {
                imageState = imageType;
            }
            else if (parameter is string type)
            {
                // The string must exactly name an ImageState member, or Enum.Parse throws. For
                // example, "Hover" maps to ImageState.Hover.
                imageState = (ImageState)Enum.Parse(typeof(ImageState), type);
            }
            else
            {
                // With no usable parameter, the target keeps its current image.
                return Binding.DoNothing;
            }

            if (isLinked.HasValue)
            {
                if (isLinked.Value)
                {
                    switch (imageState)
                    {
                        case ImageState.Hover:
                            return LinkedPtzActiveHoverImage;

                        case ImageState.Pressed:
                            return LinkedPtzActivePressedImage;
                    }
                    // Any state other than Hover or Pressed falls through to the normal image.
                    return LinkedPtzActiveNormalImage;
                }

                switch (imageState)
                {
                    case ImageState.Hover:
                        return LinkedPtzInactiveHoverImage;

                    case ImageState.Pressed:
                        return LinkedPtzInactivePressedImage;
                }
                return LinkedPtzInactiveNormalImage;
            }
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding is one-way only, so calling this throws.
            throw new NotImplementedException();
        }
    }
}
