/*
 * Decides whether the audio button is shown from three bound values: a supports-audio flag, an
 * audio channel string and an audio-enabled flag. The enabled flag decides, except when the camera
 * supports audio and its channel equals PhoenixStrings.AvailableFromCameraItem, which hides the
 * button. A missing or unset enabled flag, or a wrong value count, hides the button rather than
 * throwing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class AudioButtonVisibilityConverter : IMultiValueConverter
    {
        private const int IDX_SUPPORTS_AUDIO = 0;
        private const int IDX_AUDIO_CHANNEL = 1;
        private const int IDX_AUDIO_ENABLED = 2;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Don't bother with the ternary operator to evaluate, because it'll throw an assertion if any of the values come back null.

            if (values == null || values.Length != 3 || values[IDX_AUDIO_ENABLED] == DependencyProperty.UnsetValue || values[IDX_AUDIO_ENABLED] == null)
            {
                return Visibility.Hidden;
            }

            // Null and unset are excluded above, so this cast fails only for a non-bool value.
            var isAudioEnabled = (bool)values[IDX_AUDIO_ENABLED];

            // If either value is unset or null, this override is skipped and only the enabled flag
            // decides.
            if (values[IDX_SUPPORTS_AUDIO] != DependencyProperty.UnsetValue &&
                values[IDX_AUDIO_CHANNEL] != DependencyProperty.UnsetValue &&
                values[IDX_SUPPORTS_AUDIO] != null &&
                values[IDX_AUDIO_CHANNEL] != null)
            {
                var supportsAudio = (bool) values[IDX_SUPPORTS_AUDIO];
                var audioChannel = (string) values[IDX_AUDIO_CHANNEL];

                // Example: supports true, channel AvailableFromCameraItem, enabled true gives
                // Hidden.
                if (supportsAudio && audioChannel == PhoenixStrings.AvailableFromCameraItem)
                {
                    return Visibility.Hidden;
                }
            }

            return isAudioEnabled ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
