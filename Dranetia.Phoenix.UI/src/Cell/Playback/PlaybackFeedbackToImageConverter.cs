/*
 * Maps a PlaybackCommandFeedback value to a DrawingImage for WPF binding by turning the enum into
 * a resource key through a static table and reading that key from the application's resources.
 * Convert unboxes the incoming value, returns null when that fails or when the value has no table
 * entry, and otherwise returns what the resource lookup yields. The table is built once and only
 * read, and ConvertBack refuses to run, so conversion only goes from feedback to image.
 */
namespace Dranetia.Phoenix.UI.Cell.Playback
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Playback;

    /// <summary>
    /// Dranetia.Phoenix.UI.Cell.Playback.PlaybackFeedbackToImageConverter.
    /// </summary>
    public class PlaybackFeedbackToImageConverter : IValueConverter
    {
        /// <summary>
        /// Each string here must name a DrawingImage in Application.Current.Resources; None and any
        /// other feedback missing from this table convert to null.
        /// </summary>
        private static readonly Dictionary<PlaybackCommandFeedback, string> _feedbackKeys = new Dictionary<PlaybackCommandFeedback, string>
            {
                {PlaybackCommandFeedback.Bookmark,"KeyFeedbackBookmarkImage"},
                {PlaybackCommandFeedback.FastReverse128,"KeyFeedbackFastReverse128Image"},
                {PlaybackCommandFeedback.FastReverse64,"KeyFeedbackFastReverse64Image"},
                {PlaybackCommandFeedback.FastReverse32,"KeyFeedbackFastReverse32Image"},
                {PlaybackCommandFeedback.FastReverse16,"KeyFeedbackFastReverse16Image"},
                {PlaybackCommandFeedback.FastReverse8,"KeyFeedbackFastReverse8Image"},
                {PlaybackCommandFeedback.FastReverse4,"KeyFeedbackFastReverse4Image"},
                {PlaybackCommandFeedback.FastReverse2,"KeyFeedbackFastReverse2Image"},
                {PlaybackCommandFeedback.FastReverse1,"KeyFeedbackFastReverse1Image"},
                {PlaybackCommandFeedback.FastReverseHalf,"KeyFeedbackFastReverseHalfImage"},
                {PlaybackCommandFeedback.FastReverseQuarter,"KeyFeedbackFastReverseQuarterImage"},
                {PlaybackCommandFeedback.FastReverseEighth,"KeyFeedbackFastReverseEighthImage"},
                {PlaybackCommandFeedback.FrameReverse,"KeyFeedbackFrameReverseImage"},
                {PlaybackCommandFeedback.Play,"KeyFeedbackPlayImage"},
                {PlaybackCommandFeedback.Pause,"KeyFeedbackPauseImage"},
                {PlaybackCommandFeedback.FrameForward,"KeyFeedbackFrameForwardImage"},
                {PlaybackCommandFeedback.FastForwardEighth,"KeyFeedbackFastForwardEighthImage"},
                {PlaybackCommandFeedback.FastForwardQuarter,"KeyFeedbackFastForwardQuarterImage"},
                {PlaybackCommandFeedback.FastForwardHalf,"KeyFeedbackFastForwardHalfImage"},
                {PlaybackCommandFeedback.FastForward2,"KeyFeedbackFastForward2Image"},
                {PlaybackCommandFeedback.FastForward4,"KeyFeedbackFastForward4Image"},
                {PlaybackCommandFeedback.FastForward8,"KeyFeedbackFastForward8Image"},
                {PlaybackCommandFeedback.FastForward16,"KeyFeedbackFastForward16Image"},
                {PlaybackCommandFeedback.FastForward32,"KeyFeedbackFastForward32Image"},
                {PlaybackCommandFeedback.FastForward64,"KeyFeedbackFastForward64Image"},
                {PlaybackCommandFeedback.FastForward128,"KeyFeedbackFastForward128Image"},
                {PlaybackCommandFeedback.GoLive,"KeyFeedbackGoLiveImage" },
                {PlaybackCommandFeedback.RecordStart,"KeyFeedbackRecordStartImage"},
                {PlaybackCommandFeedback.RecordStop,"KeyFeedbackRecordStopImage"},
                {PlaybackCommandFeedback.JumpBackHour,"KeyFeedbackJumpBack1HourImage"},
                {PlaybackCommandFeedback.JumpBackThirtyMinutes,"KeyFeedbackJumpBack30MinutesImage"},
                {PlaybackCommandFeedback.JumpBackMinute,"KeyFeedbackJumpBack1MinuteImage"},
                {PlaybackCommandFeedback.JumpBackThirtySeconds,"KeyFeedbackJumpBack30SecondsImage"},
                {PlaybackCommandFeedback.JumpForwardThirtySeconds,"KeyFeedbackJumpForward30SecondsImage"},
                {PlaybackCommandFeedback.JumpForwardMinute,"KeyFeedbackJumpForward1MinuteImage"},
                {PlaybackCommandFeedback.JumpForwardThirtyMinutes,"KeyFeedbackJumpForward30MinutesImage"},
                {PlaybackCommandFeedback.JumpForwardHour,"KeyFeedbackJumpForward1HourImage"},
                {PlaybackCommandFeedback.JumpToNextClip,"KeyFeedbackNextClipImage"},
                {PlaybackCommandFeedback.JumpToPreviousClip,"KeyFeedbackPreviousClipImage"},
            };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Feedback starts as None so the lookup below always has a defined value, and image
            // stays null unless a table entry matches.
            var feedback = PlaybackCommandFeedback.None;
            DrawingImage image = null;
            try
            {
                // Unboxing throws for a null value, DependencyProperty.UnsetValue or a boxed value
                // of another type; the catch logs it and returns null, so a bad input blanks the
                // image rather than letting the exception leave Convert.
                feedback = (PlaybackCommandFeedback)value;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return null;
            }

            // ContainsKey is checked first because the Dictionary indexer throws
            // KeyNotFoundException for a missing key; the cast below sits outside the try, so
            // whatever is stored under one of these resource keys must be a DrawingImage or null.
            if (_feedbackKeys.ContainsKey(feedback))
            {
                image = (DrawingImage)Application.Current.Resources[_feedbackKeys[feedback]];
            }

            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported; an image is never turned back into a feedback
            // value.
            throw new NotSupportedException();
        }
    }
}
