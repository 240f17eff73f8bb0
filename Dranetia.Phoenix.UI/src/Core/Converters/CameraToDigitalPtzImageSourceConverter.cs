/*
 * Picks the PTZ button image for a camera from two bound values, its PTZ status and its streaming
 * device type, plus a converter parameter naming the button state: normal, hover or pressed. Ten
 * image properties each look up one application resource on first use and keep it in a backing
 * field. Convert only reads those properties, so each image is fetched when a binding first asks
 * for it and is then reused for the life of the converter instance. The device type picks between
 * an immersive set and a digital set, and the status picks the active or inactive image within
 * that set.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Interfaces.Devices;

namespace Dranetia.Phoenix.UI.Core.Converters {
    internal class CameraToDigitalPtzImageSourceConverter : IMultiValueConverter {
        /// <summary>
        /// Backing caches for the ten images. Each stays null until its property first finds the
        /// resource, and a found image is kept for every later call.
        /// </summary>
        private ImageSource ptzDigitalActive;
        private ImageSource ptzDigitalInactive;
        private ImageSource ptzDigitalActiveHover;
        private ImageSource ptzDigitalInactiveHover;
        private ImageSource ptzDigitalPressed;
        private ImageSource ptzImmersiveActive;
        private ImageSource ptzImmersiveInactive;
        private ImageSource ptzImmersiveActiveHover;
        private ImageSource ptzImmersiveInactiveHover;
        private ImageSource ptzImmersivePressed;

        /// <summary>
        /// Lazy getter, and all ten follow this pattern: it looks the key up once and caches the
        /// result. With no Application.Current it returns null and caches nothing, so a later call
        /// tries again. FindResource throws if the key is missing, and the cast throws if the
        /// resource is not an ImageSource.
        /// </summary>
        public ImageSource PtzDigitalActive {
            get {
                if (ptzDigitalActive == null && Application.Current != null) {
                    ptzDigitalActive = (ImageSource) Application.Current.FindResource("PtzDigitalActive");
                }

                return ptzDigitalActive;
            }
        }

        public ImageSource PtzDigitalInactive {
            get {
                if (ptzDigitalInactive == null && Application.Current != null) {
                    ptzDigitalInactive = (ImageSource) Application.Current.FindResource("PtzDigitalInactive");
                }

                return ptzDigitalInactive;
            }
        }

        public ImageSource PtzDigitalActiveHover {
            get {
                if (ptzDigitalActiveHover == null && Application.Current != null) {
                    ptzDigitalActiveHover = (ImageSource) Application.Current.FindResource("PtzDigitalActiveHover");
                }

                return ptzDigitalActiveHover;
            }
        }

        public ImageSource PtzDigitalInactiveHover {
            get {
                if (ptzDigitalInactiveHover == null && Application.Current != null) {
                    ptzDigitalInactiveHover = (ImageSource) Application.Current.FindResource("PtzDigitalInactiveHover");
                }

                return ptzDigitalInactiveHover;
            }
        }

        public ImageSource PtzDigitalPressed {
            get {
                if (ptzDigitalPressed == null && Application.Current != null) {
                    ptzDigitalPressed = (ImageSource) Application.Current.FindResource("PtzDigitalPressed");
                }

                return ptzDigitalPressed;
            }
        }

        /// <summary>
        /// The immersive images use resource keys that differ from their property names, so
        /// renaming one of those resources means changing the string here as well.
        /// </summary>
        public ImageSource PtzImmersiveActive {
            get {
                if (ptzImmersiveActive == null && Application.Current != null) {
                    ptzImmersiveActive = (ImageSource) Application.Current.FindResource("DevicePano16x16Mode2AImage");
                }

                return ptzImmersiveActive;
            }
        }

        public ImageSource PtzImmersiveInactive {
            get {
                if (ptzImmersiveInactive == null && Application.Current != null) {
                    ptzImmersiveInactive = (ImageSource) Application.Current.FindResource("ImmersiveOnlineCamera");
                }

                return ptzImmersiveInactive;
            }
        }

        public ImageSource PtzImmersiveActiveHover {
            get {
                if (ptzImmersiveActiveHover == null && Application.Current != null) {
                    ptzImmersiveActiveHover = (ImageSource) Application.Current.FindResource("DevicePano16x16Mode2B1Image");
                }

                return ptzImmersiveActiveHover;
            }
        }

        public ImageSource PtzImmersiveInactiveHover {
            get {
                if (ptzImmersiveInactiveHover == null && Application.Current != null) {
                    ptzImmersiveInactiveHover = (ImageSource) Application.Current.FindResource("ImmersiveOnlineCameraHover");
                }

                return ptzImmersiveInactiveHover;
            }
        }

        public ImageSource PtzImmersivePressed {
            get {
                if (ptzImmersivePressed == null && Application.Current != null) {
                    ptzImmersivePressed = (ImageSource) Application.Current.FindResource("ImmersiveActiveCamera");
                }

                return ptzImmersivePressed;
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // Both bindings must have produced values. A null array, a null parameter, any count
            // other than two, or an unset value on either side leaves the target unchanged through
            // Binding.DoNothing.
            if (values == null || parameter == null || values.Length != 2 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue) {
                return Binding.DoNothing;
            }

            // values[0] must be a CameraPtzStatus and values[1] a StreamingDeviceType. The
            // unboxing casts throw on any other type, including null.
            var transportPan = (CameraPtzStatus)values[0];
            var streamingDeviceType = (StreamingDeviceType)values[1];

            // The parameter picks the button state by its ToString text, matched case-sensitively
            // against three names; any other text returns Binding.DoNothing.
            switch (parameter.ToString()) {
                case "NormalImage":
                    // Panomorph and Fisheye devices get the immersive set and every other device
                    // type gets the digital set. Within a set, only CameraPtzStatus.Active picks
                    // the active image, and any other status picks the inactive one.
                    if (streamingDeviceType is StreamingDeviceType.Panomorph or StreamingDeviceType.Fisheye) {
                        return transportPan == CameraPtzStatus.Active ? PtzImmersiveActive : PtzImmersiveInactive;
                    }
                    return transportPan == CameraPtzStatus.Active ? PtzDigitalActive : PtzDigitalInactive;
                case "HoverImage":
                    if (streamingDeviceType is StreamingDeviceType.Panomorph or StreamingDeviceType.Fisheye) {
                        return transportPan == CameraPtzStatus.Active ? PtzImmersiveActiveHover : PtzImmersiveInactiveHover;
                    }
                    return transportPan == CameraPtzStatus.Active ? PtzDigitalActiveHover : PtzDigitalInactiveHover;
                // The pressed image depends only on the device type; the PTZ status is not used
                // here.
                case "PressedImage":
                    if (streamingDeviceType is StreamingDeviceType.Panomorph or StreamingDeviceType.Fisheye) {
                        return PtzImmersivePressed;
                    }
                    
                    return PtzDigitalPressed;
                default:
                    return Binding.DoNothing;
            }
        }

        /// <summary>
        /// One-way only: a TwoWay binding would throw here when the target pushes a value back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
