/*
 * Turns a bound InvestigationPlaybackType value into one of four images, as a one-way WPF value
 * converter. Convert switches on the value and returns the matching image property. Each property
 * fetches its image from the running application's resources by key on first use and keeps it in a
 * backing field for later calls.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tab.Investigation.Converters
{
    public class InvestigationPlaybackTypeToImageConverter : IValueConverter
    {
        #region IValueConverter Implementation
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // A non-null value is unboxed straight to the enum, so the binding must supply an
                // InvestigationPlaybackType.
                InvestigationPlaybackType playbackType = (InvestigationPlaybackType) value;
                switch (playbackType)
                {
                    case InvestigationPlaybackType.PlaybackBookmark:
                        return PlaybackBookmark;
                    case InvestigationPlaybackType.PlaybackLock:
                        return PlaybackLock;
                    case InvestigationPlaybackType.PlaybackSkip:
                        return PlaybackSkip;
                    case InvestigationPlaybackType.PlaybackThrough:
                        return PlaybackThrough;
                }
            }
            // Reached for a null value or any enum member without a case, so the through image is
            // the default.
            return PlaybackThrough;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back to the source is not supported, so only one-way bindings can use this
            // converter.
            throw new NotImplementedException();
        }
        #endregion

        #region Properties

        public ImageSource PlaybackBookmark 
        {
            get
            {
                // While no Application exists, the field stays null and null is returned, so the
                // lookup is retried on a later read instead of caching the miss. FindResource
                // throws if the key is missing.
                if (playbackBookmark == null && Application.Current != null)
                {
                    playbackBookmark = (ImageSource)Application.Current.FindResource("PlaybackBookmarkImage");
                }
                return playbackBookmark;
            }
        }
        private ImageSource playbackBookmark;

        public ImageSource PlaybackLock
        {
            get
            {
                if (playbackLock == null && Application.Current != null)
                {
                    playbackLock = (ImageSource)Application.Current.FindResource("PlaybackLockImage");
                }
                return playbackLock;
            }
        }
        private ImageSource playbackLock;


        public ImageSource PlaybackSkip
        {
            get
            {
                if (playbackSkip == null && Application.Current != null)
                {
                    playbackSkip = (ImageSource)Application.Current.FindResource("PlaybackSkipImage");
                }
                return playbackSkip;
            }
        }
        private ImageSource playbackSkip;


        public ImageSource PlaybackThrough
        {
            get
            {
                if (playbackThrough == null && Application.Current != null)
                {
                    playbackThrough = (ImageSource)Application.Current.FindResource("PlaybackThroughImage");
                }
                return playbackThrough;
            }
        }
        private ImageSource playbackThrough;
        #endregion
    }
}
