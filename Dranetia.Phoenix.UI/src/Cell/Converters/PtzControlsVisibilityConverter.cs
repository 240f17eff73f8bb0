/*
 * Decides whether the PTZ controls show in a video cell from three bound values: the video
 * controls' Visibility, a focus flag and the stream's error state. Unset bindings or non-visible
 * video controls collapse the PTZ controls entirely. Otherwise they are Visible only when the cell
 * is in focus and the stream error is not one of the listed connection or server failures. In
 * every other case they are Hidden, so they keep their layout space.
 */
using Dranetia.Phoenix.DataTypes.Streaming;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class PtzControlsVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsing here while any binding is unresolved keeps UnsetValue from reaching the
            // casts below, which would throw on it.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Visibility.Collapsed;
            }

            Visibility videoControlsVisibility = (Visibility)values[0];
            if (videoControlsVisibility != Visibility.Visible)
            {
                return Visibility.Collapsed;
            }

            // values[1] is unboxed directly, so a null or non-bool value throws.
            bool inFocus = (bool)values[1];

            bool isControllable = false;
            // If values[2] is not a StreamError, for example when it is null, isControllable stays
            // false and the result is Hidden.
            if (values[2] is StreamError)
            {
                switch ((StreamError)values[2])
                {
                    // the following enum values could impact the PTZ controls ability to control anything
                    case StreamError.Timeout:
                    case StreamError.ServerParamsInvalid:
                    case StreamError.ServerResourceAllocFailed:
                    case StreamError.ServerNotFound:
                    case StreamError.ServerDisconnected:
                    case StreamError.ServerTimeout:
                    case StreamError.OperationCancelled:
                    case StreamError.StreamDenied:
                    case StreamError.ConnectionFailed:
                    case StreamError.AuthenticationFailed:
                    case StreamError.ServerError:
                    case StreamError.NetworkUnreachable:
                    case StreamError.StreamNotFound:
                    case StreamError.UnsupportedFormat:
                        break;
                    // Any StreamError member not listed above counts as controllable.
                    default:
                        isControllable = true;
                        break;
                }
            }

            bool visiblePTZControls = isControllable && inFocus;

            // Hidden is used instead of Collapsed when the controls are not in focus or not
            // controllable, so the layout keeps their space.
            return visiblePTZControls ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
