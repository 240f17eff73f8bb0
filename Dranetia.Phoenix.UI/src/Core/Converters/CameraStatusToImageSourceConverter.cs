/*
 * Chooses the status icon for a camera from a multi-binding. Convert reads the camera's flags by
 * position, then uses the device type, PTZ flag and removal mark to pick a category.
 * GetCameraImage then uses the online, active, authorized and linked flags to pick one image from
 * a CameraStatusImages set. There are two static sets, normal and light, whose images are resolved
 * from application resources when the type is first used. The converter parameter selects the
 * destination kind. That choice changes how the light-image flag is read and whether the removal
 * alarm can appear.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Interfaces.Devices;

namespace Dranetia.Phoenix.UI.Core.Converters
{
    public class CameraStatusToImageSourceConverter : IMultiValueConverter
    {
        #region Const/Variables

        /// <summary>
        /// Indices 0 to 5 are required and are cast directly to the types listed here. Index 6, the
        /// linked flag, and the positions after it are optional.
        /// </summary>
        private const int MIN_EXPECTED_VALUES = 6; // IsOnline, IsPtz, Active, IsMarkedForRemoval, DeviceType, Authorized

        /// <summary>
        /// Both sets are built in the static initializer, so Application.Current must exist and
        /// every listed key must resolve to an ImageSource before the converter is first used. A
        /// missing key throws from GetImage and surfaces as a type initialization failure.
        /// </summary>
        private static readonly CameraStatusImages _normalImages = new CameraStatusImages("DeviceFixed20x10C1Image", "DeviceFixedOffline20x12C1Image", "DeviceFixed20x10ActiveAImage", "DeviceFixedLocked20x10C1Image", "DeviceFixedLocked20x10ActiveAImage", "DeviceFixedOffline20x12ActiveAImage",
                                                                                         "DevicePtz15x18C1Image", "DevicePtzOffline15x18C1Image", "DevicePtz15x18ActiveAImage", "DevicePtzLocked16x18C1Image", "DevicePtzLocked16x18ActiveAImage", "DevicePtzLink20x18C1Image", "DevicePtzLink20x18ActiveAImage", "DevicePtzOffline16x18ActiveAImage",
                                                                                         "DevicePano16x16C1Image", "DevicePanoOffline16x16C1Image", "DevicePano16x16ActiveAImage", "DevicePanoLocked16x16C1Image", "DevicePanoLocked16x16ActiveAImage", "DevicePanoLink20x16C1Image", "DevicePanoLink20x16ActiveAImage", "DevicePanoOffline16x16ActiveAImage",
                                                                                         "Alarm18x18AlertAImage");
        /// <summary>
        /// This set differs from the normal set only in some keys. It is used when the light-image
        /// flag derived in Convert is true.
        /// </summary>
        private static readonly CameraStatusImages _lightImages = new CameraStatusImages("DeviceFixed20x10B1Image", "DeviceFixedOffline20x12B1Image", "DeviceFixed20x10ActiveC1Image", "DeviceFixedLocked20x10B1Image", "DeviceFixedLocked20x10ActiveAImage", "DeviceFixedOffline20x12ActiveAImage",
                                                                                         "DevicePtz15x18B1Image", "DevicePtzOffline15x18B1Image", "DevicePtz15x18ActiveC1Image", "DevicePtzLocked16x18B1Image", "DevicePtzLocked16x18ActiveAImage", "DevicePtzLink20x18B1Image", "DevicePtzLink20x18ActiveAImage", "DevicePtzOffline16x18ActiveAImage",
                                                                                         "DevicePano16x16B1Image", "DevicePanoOffline16x16B1Image", "DevicePano16x16ActiveC1Image", "DevicePanoLocked16x16B1Image", "DevicePanoLocked16x16ActiveAImage", "DevicePanoLink20x16B1Image", "DevicePanoLink20x16ActiveAImage", "DevicePanoOffline16x16ActiveAImage",
                                                                                         "Alarm18x18AlertAImage");

        #endregion

        #region IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // When no parameter, or a parameter of another type, is given, the target defaults to
            // CellView.
            var destIconType = CameraStatusToImageSourceDestImageType.CellView;
            if (parameter is CameraStatusToImageSourceDestImageType param1)
            {
                destIconType = param1;
            }

            // If a required binding has not resolved yet, its slot holds UnsetValue. Returning
            // DoNothing keeps the current image instead of failing the casts below.
            if (values == null || values.Length < MIN_EXPECTED_VALUES ||
                values.Take(MIN_EXPECTED_VALUES).Any(p => p == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // The post-increments walk the array in the fixed order documented on
            // MIN_EXPECTED_VALUES. After the linked flag, index is 7.
            var index = 0;
            var isOnline = (bool)values[index++];
            var isPtz = (bool)values[index++];
            var isActive = (bool)values[index++];
            var isMarkedForRemoval = (bool)values[index++];
            var type = (StreamingDeviceType)values[index++];
            var isAuthorized = (bool)values[index++];
            // Index 6 is optional, and false is passed as the fallback for it.
            var isLinked = values.ExtractValue(index++, false);

            var dataSourceIconUseLightImage = false;
            if (destIconType == CameraStatusToImageSourceDestImageType.DataSourceIcon)
            {
                // index is passed by reference, so this call starts reading at position 7 and can
                // move past any values it consumes.
                dataSourceIconUseLightImage = DataSourceIconUseLightImageMultiConverter.Convert(values, ref index);
            }
            else
            {
                // For other destinations, only position 7 is read. A missing slot or a non-bool
                // value gives false, and the normal image set is used.
                dataSourceIconUseLightImage = GetOptionalBoolValue(values, index++, false);
            }

            var imageType = CameraStatusImageType.Default;
            // The removal alarm takes precedence over every other state, except on a data-source
            // icon. There the camera's normal kind is still shown.
            if (isMarkedForRemoval && destIconType != CameraStatusToImageSourceDestImageType.DataSourceIcon)
            {
                imageType = CameraStatusImageType.Alarm;
            }
            else if (type == StreamingDeviceType.Immersive || type == StreamingDeviceType.ImmersiveFrontView || type == StreamingDeviceType.Panorama)
            {
                imageType = CameraStatusImageType.Immersive;
            }
            else if (isPtz)
            {
                imageType = CameraStatusImageType.Ptz;
            }
            else if (type == StreamingDeviceType.CameraIFrame)
            {
                imageType = CameraStatusImageType.Fixed;
            }
            // The light flag chooses between the two static sets. Each branch reads from the same
            // shared, prebuilt instances rather than creating new images.
            return GetCameraImage(destIconType, isOnline, isActive, isAuthorized, isLinked, dataSourceIconUseLightImage ? _lightImages : _normalImages, imageType);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This method never throws for a short array, which is why the positions after the
        /// required six can be omitted by the binding.
        /// </summary>
        private bool GetOptionalBoolValue (object[] values, int arrayIndex, bool defaultValue)
        {
            if (values.Length > arrayIndex && values[arrayIndex] is bool val) return val;
            return defaultValue;
        }
        
        #endregion

        #region Private methods

        [SuppressMessage("ReSharper", "CyclomaticComplexity")]
        private ImageSource GetCameraImage(CameraStatusToImageSourceDestImageType destImageType, bool isOnline, bool isActive, bool isAuth, bool isLinked, CameraStatusImages images, CameraStatusImageType imageType)
        {
            // Alarm and Default return before the status flags are looked at. Only Fixed, Ptz and
            // Immersive go on to the authorization checks.
            switch (imageType)
            {
                case CameraStatusImageType.Alarm:
                    return images.AlarmImage;
                case CameraStatusImageType.Default:
                    return images.FixedOnlineImage;
            }

            if (isAuth)
            {
                // For an authorized camera, active and online gives the active image, and active
                // but offline gives the offline-playback image. Inactive cameras get the online or
                // offline image. For example, an authorized, active, online, linked Ptz camera
                // resolves to PtzLinkedActiveImage.
                return isActive ? isOnline ? images.GetActiveImage(imageType, isLinked) : images.GetOfflinePlaybackImage(imageType) :
                   isOnline ? images.GetOnlineImage(imageType, isLinked) : images.GetOfflineImage(imageType);
            }
            // An unauthorized camera only ever gets a locked image. Its online and linked flags
            // are ignored.
            return isActive ? images.GetActiveLockedImage(imageType) : images.GetLockedImage(imageType);
        }

        #endregion

        #region Support Classes

        /// <summary>
        /// Alarm and Default are only handled in GetCameraImage. The Get*Image methods of
        /// CameraStatusImages treat them, like Fixed, as the fixed-camera image.
        /// </summary>
        public enum CameraStatusImageType
        {
            Fixed,
            Ptz,
            Immersive,
            Alarm,
            Default
        }

        /// <summary>
        /// This class holds one resolved image for each camera kind and status. Fixed cameras have
        /// no linked variants. Ptz and Immersive each add linked-online and linked-active images.
        /// </summary>
        public class CameraStatusImages
        {
            public ImageSource FixedOnlineImage { get; set; }
            public ImageSource FixedOfflineImage { get; set; }
            public ImageSource FixedActiveImage { get; set; }
            public ImageSource FixedLockedImage { get; set; }
            public ImageSource FixedActiveLockedImage { get; set; }
            public ImageSource FixedOfflinePlaybackImage { get; set; }

            public ImageSource PtzOnlineImage { get; set; }
            public ImageSource PtzOfflineImage { get; set; }
            public ImageSource PtzActiveImage { get; set; }
            public ImageSource PtzLockedImage { get; set; }
            public ImageSource PtzActiveLockedImage { get; set; }
            public ImageSource PtzLinkedImage { get; set; }
            public ImageSource PtzLinkedActiveImage { get; set; }
            public ImageSource PtzOfflinePlaybackImage { get; set; }

            public ImageSource ImmersiveOnlineImage { get; set; }
            public ImageSource ImmersiveOfflineImage { get; set; }
            public ImageSource ImmersiveActiveImage { get; set; }
            public ImageSource ImmersiveLockedImage { get; set; }
            public ImageSource ImmersiveActiveLockedImage { get; set; }
            public ImageSource ImmersiveLinkedImage { get; set; }
            public ImageSource ImmersiveLinkedActiveImage { get; set; }
            public ImageSource ImmersiveOfflinePlaybackImage { get; set; }
            public ImageSource AlarmImage { get; set; }


            /// <summary>
            /// The parameters come in three groups of fixed, ptz and immersive keys, followed by
            /// the alarm key. Callers must keep this positional order, because all the keys are
            /// plain strings and a swap would not be caught.
            /// </summary>
            public CameraStatusImages(string fixedOnlineImageKey, string fixedOfflineImageKey, string fixedActiveImageKey, string fixedLockedImageKey, string fixedActiveLockedImageKey, string fixedOfflinePlaybackImageKey,
                                        string ptzOnlineImageKey, string ptzOfflineImageKey, string ptzActiveImageKey, string ptzLockedImageKey, string ptzActiveLockedImageKey, string ptzLinkedImageKey, string ptzLinkedActiveImageKey, string ptzOfflinePlaybackImageKey,
                                        string immersiveOnlineImageKey, string immersiveOfflineImageKey, string immersiveActiveImageKey, string immersiveLockedImageKey, string immersiveActiveLockedImageKey, string immersiveLinkedImageKey, string immersiveLinkedActiveImageKey, string immersiveOfflinePlaybackImageKey,
                                        string alarmImageKey)
            {
                FixedOnlineImage = GetImage(fixedOnlineImageKey);
                FixedOfflineImage = GetImage(fixedOfflineImageKey);
                FixedActiveImage = GetImage(fixedActiveImageKey);
                FixedLockedImage = GetImage(fixedLockedImageKey);
                FixedActiveLockedImage = GetImage(fixedActiveLockedImageKey);
                FixedOfflinePlaybackImage = GetImage(fixedOfflinePlaybackImageKey);

                PtzOnlineImage = GetImage(ptzOnlineImageKey);
                PtzOfflineImage = GetImage(ptzOfflineImageKey);
                PtzActiveImage = GetImage(ptzActiveImageKey);
                PtzLockedImage = GetImage(ptzLockedImageKey);
                PtzActiveLockedImage = GetImage(ptzActiveLockedImageKey);
                PtzLinkedImage = GetImage(ptzLinkedImageKey);
                PtzLinkedActiveImage = GetImage(ptzLinkedActiveImageKey);
                PtzOfflinePlaybackImage = GetImage(ptzOfflinePlaybackImageKey);

                ImmersiveOnlineImage = GetImage(immersiveOnlineImageKey);
                ImmersiveOfflineImage = GetImage(immersiveOfflineImageKey);
                ImmersiveActiveImage = GetImage(immersiveActiveImageKey);
                ImmersiveLockedImage = GetImage(immersiveLockedImageKey);
                ImmersiveActiveLockedImage = GetImage(immersiveActiveLockedImageKey);
                ImmersiveLinkedImage = GetImage(immersiveLinkedImageKey);
                ImmersiveLinkedActiveImage = GetImage(immersiveLinkedActiveImageKey);
                ImmersiveOfflinePlaybackImage = GetImage(immersiveOfflinePlaybackImageKey);

                AlarmImage = GetImage(alarmImageKey);
            }

            /// <summary>
            /// An empty key deliberately yields a null image. Any other key must resolve to an
            /// ImageSource, or the constructor throws.
            /// </summary>
            private ImageSource GetImage(string key)
            {
                if (key.IsNullOrEmpty())
                {
                    return null;
                }
                else if (!(Application.Current.TryFindResource(key) is ImageSource))
                {
                    throw new ResourceReferenceKeyNotFoundException(key + " not found.", key);
                }

                return Application.Current.FindResource(key) as ImageSource;
            }

            /// <summary>
            /// A Fixed camera ignores isLinked, because there is no linked fixed image.
            /// </summary>
            public ImageSource GetActiveImage(CameraStatusImageType imageType, bool isLinked)
            {
                switch (imageType)
                {
                    case CameraStatusImageType.Immersive:
                        return GetImage(ImmersiveActiveImage, ImmersiveLinkedActiveImage, isLinked);
                    case CameraStatusImageType.Ptz:
                        return GetImage(PtzActiveImage, PtzLinkedActiveImage, isLinked);
                    case CameraStatusImageType.Fixed:
                    default:
                        return FixedActiveImage;
                }
            }

            /// <summary>
            /// The linked image wins only when the camera is linked and that image was configured.
            /// Otherwise the plain image is returned, so a null linked slot falls back safely.
            /// </summary>
            private ImageSource GetImage(ImageSource nonLinkedimage, ImageSource linkedImage, bool isLinked)
            {
                return !isLinked || linkedImage is null ? nonLinkedimage : linkedImage;
            }

            public ImageSource GetOfflineImage(CameraStatusImageType imageType)
            {
                switch (imageType)
                {
                    case CameraStatusImageType.Immersive:
                        return ImmersiveOfflineImage;
                    case CameraStatusImageType.Ptz:
                        return PtzOfflineImage;
                    case CameraStatusImageType.Fixed:
                    default:
                        return FixedOfflineImage;
                }
            }

            /// <summary>
            /// This supplies the image for a camera that is active while offline, as chosen in
            /// GetCameraImage.
            /// </summary>
            public ImageSource GetOfflinePlaybackImage(CameraStatusImageType imageType)
            {
                switch (imageType)
                {
                    case CameraStatusImageType.Immersive:
                        return ImmersiveOfflinePlaybackImage;
                    case CameraStatusImageType.Ptz:
                        return PtzOfflinePlaybackImage;
                    case CameraStatusImageType.Fixed:
                    default:
                        return FixedOfflinePlaybackImage;
                }
            }

            public ImageSource GetOnlineImage(CameraStatusImageType imageType, bool isLinked)
            {
                switch (imageType)
                {
                    case CameraStatusImageType.Immersive:
                        return GetImage(ImmersiveOnlineImage, ImmersiveLinkedImage, isLinked);
                    case CameraStatusImageType.Ptz:
                        return GetImage(PtzOnlineImage, PtzLinkedImage, isLinked);
                    case CameraStatusImageType.Fixed:
                    default:
                        return FixedOnlineImage;
                }
            }

            public ImageSource GetActiveLockedImage(CameraStatusImageType imageType)
            {
                switch (imageType)
                {
                    case CameraStatusImageType.Immersive:
                        return ImmersiveActiveLockedImage;
                    case CameraStatusImageType.Ptz:
                        return PtzActiveLockedImage;
                    case CameraStatusImageType.Fixed:
                    default:
                        return FixedActiveLockedImage;
                }
            }

            public ImageSource GetLockedImage(CameraStatusImageType imageType)
            {
                switch (imageType)
                {
                    case CameraStatusImageType.Immersive:
                        return ImmersiveLockedImage;
                    case CameraStatusImageType.Ptz:
                        return PtzLockedImage;
                    case CameraStatusImageType.Fixed:
                    default:
                        return FixedLockedImage;
                }
            }
        }


        #endregion Support Classes
    }
}
