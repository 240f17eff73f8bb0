namespace Dranetia.Phoenix.UI.Cell.Playback
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using Dranetia.Phoenix.Common.Playback;

    /// <summary>
    /// Converts the local and incoming feedback into the proper command feedback. If there is no incoming feedback
    /// then the local feedback is used, else the incoming feedback over-writes the local feedback.
    /// </summary>
    public class PlaybackFeedbackMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the local feedback and values[1] is the incoming feedback. Incoming is
            // used whenever its binding produced a value other than None.
            return values[1] != DependencyProperty.UnsetValue && !Equals(values[1], PlaybackCommandFeedback.None) ? values[1] : values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Pushes the same value back to both bindings, so local and incoming end up equal.
            return new[] { value, value };
        }
    }
}
