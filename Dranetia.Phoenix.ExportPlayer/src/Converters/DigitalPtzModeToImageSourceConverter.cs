/*
 * Picks the image for the digital PTZ button and for its plus and minus slider buttons from a
 * two-value binding and a string parameter. The parameter names the button and its state, normal
 * or hover. The first bound value says whether digital PTZ is enabled, and the second says whether
 * the mouse is down. Each image comes from application resources through its read-only property on
 * first use and is kept in that property's field once found, so later reads do no lookup.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.ExportPlayer.Converters {
    class DigitalPtzModeToImageSourceConverter : IMultiValueConverter
    {
        private ImageSource _ptzDigitalActive;
        /// <summary>
        /// Fetched lazily: while Application.Current is null the getter returns null and tries
        /// again on the next read. FindResource throws if the key is missing, and the cast throws
        /// if the resource is not an ImageSource. Every image property below follows this pattern.
        /// </summary>
        public ImageSource PtzDigitalActive
        {
            get
            {
                if (_ptzDigitalActive == null && Application.Current != null)
                {
                    _ptzDigitalActive = (ImageSource)Application.Current.FindResource("PtzDigitalActive_ExportPlayer");
                }
                return _ptzDigitalActive;
            }
        }

        private ImageSource _ptzDigitalActiveHover;
        public ImageSource PtzDigitalActiveHover
        {
            get
            {
                if (_ptzDigitalActiveHover == null && Application.Current != null)
                {
                    _ptzDigitalActiveHover = (ImageSource)Application.Current.FindResource("PtzDigitalActiveHover_ExportPlayer");
                }
                return _ptzDigitalActiveHover;
            }
        }

        private ImageSource _ptzDigitalInactive;
        public ImageSource PtzDigitalInactive
        {
            get
            {
                if (_ptzDigitalInactive == null && Application.Current != null)
                {
                    _ptzDigitalInactive = (ImageSource)Application.Current.FindResource("PtzDigitalInactive_ExportPlayer");
                }
                return _ptzDigitalInactive;
            }
        }

        private ImageSource _ptzDigitalInactiveHover;
        public ImageSource PtzDigitalInactiveHover
        {
            get
            {
                if (_ptzDigitalInactiveHover == null && Application.Current != null)
                {
                    _ptzDigitalInactiveHover = (ImageSource)Application.Current.FindResource("PtzDigitalInactiveHover_ExportPlayer");
                }
                return _ptzDigitalInactiveHover;
            }
        }

        /// <summary>
        /// The main button's shared pressed image: NormalImage and HoverImage both return it while
        /// the mouse is down, whatever digitalEnabled is.
        /// </summary>
        private ImageSource _ptzDigitalPressed;
        public ImageSource PtzDigitalPressed
        {
            get
            {
                if (_ptzDigitalPressed == null && Application.Current != null)
                {
                    _ptzDigitalPressed = (ImageSource)Application.Current.FindResource("PtzDigitalPressed_ExportPlayer");
                }
                return _ptzDigitalPressed;
            }
        }

        /// <summary>
        /// The slider images have no active or inactive variant, so in the plus and minus groups
        /// only the mouse state and the parameter choose the image.
        /// </summary>
        private ImageSource _ptzDigitalSliderPlusHover;
        public ImageSource PtzDigitalSliderPlusHover
        {
            get
            {
                if (_ptzDigitalSliderPlusHover == null && Application.Current != null)
                {
                    _ptzDigitalSliderPlusHover = (ImageSource)Application.Current.FindResource("SliderPlusHover_ExportPlayer");
                }
                return _ptzDigitalSliderPlusHover;
            }
        }

        private ImageSource _ptzDigitalSliderPlusPressed;
        public ImageSource PtzDigitalSliderPlusPressed
        {
            get
            {
                if (_ptzDigitalSliderPlusPressed == null && Application.Current != null)
                {
                    _ptzDigitalSliderPlusPressed = (ImageSource)Application.Current.FindResource("SliderPlusPressed_ExportPlayer");
                }
                return _ptzDigitalSliderPlusPressed;
            }
        }

        private ImageSource _ptzDigitalSliderPlus;
        public ImageSource PtzDigitalSliderPlus
        {
            get
            {
                if (_ptzDigitalSliderPlus == null && Application.Current != null)
                {
                    _ptzDigitalSliderPlus = (ImageSource)Application.Current.FindResource("SliderPlus_ExportPlayer");
                }
                return _ptzDigitalSliderPlus;
            }
        }

        private ImageSource _ptzDigitalSliderMinusHover;
        public ImageSource PtzDigitalSliderMinusHover
        {
            get
            {
                if (_ptzDigitalSliderMinusHover == null && Application.Current != null)
                {
                    _ptzDigitalSliderMinusHover = (ImageSource)Application.Current.FindResource("SliderMinusHover_ExportPlayer");
                }
                return _ptzDigitalSliderMinusHover;
            }
        }

        private ImageSource _ptzDigitalSliderMinusPressed;
        public ImageSource PtzDigitalSliderMinusPressed
        {
            get
            {
                if (_ptzDigitalSliderMinusPressed == null && Application.Current != null)
                {
                    _ptzDigitalSliderMinusPressed = (ImageSource)Application.Current.FindResource("SliderMinusPressed_ExportPlayer");
                }
                return _ptzDigitalSliderMinusPressed;
            }
        }

        private ImageSource _ptzDigitalSliderMinus;
        public ImageSource PtzDigitalSliderMinus
        {
            get
            {
                if (_ptzDigitalSliderMinus == null && Application.Current != null)
                {
                    _ptzDigitalSliderMinus = (ImageSource)Application.Current.FindResource("SliderMinus_ExportPlayer");
                }
                return _ptzDigitalSliderMinus;
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing parameter, a value count other than two, or an unresolved value returns
            // Binding.DoNothing, which leaves the target property at its current value rather than
            // resetting it.
            if (values == null ||
                parameter == null ||
                values.Length != 2 ||
                values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing ;
            }

            // Both values must be bool once resolved; a null or any other type makes the unboxing
            // cast throw InvalidCastException.
            bool digitalEnabled = (bool)values[0];
            bool isMouseDown = (bool)values[1];

            // Parameters are matched as exact, case-sensitive strings. Each group checks the
            // pressed state first and only then chooses between normal and hover. For example,
            // HoverImage with values {true, false} returns PtzDigitalActiveHover, and with {true,
            // true} it returns PtzDigitalPressed.
            if (parameter.ToString() == "NormalImage" || parameter.ToString() == "HoverImage")
            {
                if (isMouseDown)
                {
                    return PtzDigitalPressed;
                }
                else
                {
                    if (parameter.ToString() == "NormalImage")
                    {
                        if (digitalEnabled)
                        {
                            return PtzDigitalActive;
                        }
                        else
                        {
                            return PtzDigitalInactive;
                        }
                    }
                    else if (parameter.ToString() == "HoverImage")
                    {
                        if (digitalEnabled)
                        {
                            return PtzDigitalActiveHover;
                        }
                        else
                        {
                            return PtzDigitalInactiveHover;
                        }
                    }
                }
            }
            else if (parameter.ToString() == "NormalImage_SliderPlus" || parameter.ToString() == "HoverImage_SliderPlus")
            {
                // For example, HoverImage_SliderPlus with values {false, false} returns
                // PtzDigitalSliderPlusHover; values[0] plays no part in this group.
                if (isMouseDown)
                {
                    return PtzDigitalSliderPlusPressed;
                }
                else
                {
                    if (parameter.ToString() == "NormalImage_SliderPlus")
                    {
                        return PtzDigitalSliderPlus;
                    }
                    else if (parameter.ToString() == "HoverImage_SliderPlus")
                    {
                        return PtzDigitalSliderPlusHover;
                    }
                }
            }
            else if (parameter.ToString() == "NormalImage_SliderMinus" || parameter.ToString() == "HoverImage_SliderMinus")
            {
                // Follows the same rule as the plus group, using the minus images.
                if (isMouseDown)
                {
                    return PtzDigitalSliderMinusPressed;
                }
                else
                {
                    if (parameter.ToString() == "NormalImage_SliderMinus")
                    {
                        return PtzDigitalSliderMinus;
                    }
                    else if (parameter.ToString() == "HoverImage_SliderMinus")
                    {
                        return PtzDigitalSliderMinusHover;
                    }
                }
            }


            // Reached for any parameter outside the six known names, which again leaves the target
            // unchanged.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Not supported, so bindings must be one-way; any value pushed back from the target would
        /// throw here.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
