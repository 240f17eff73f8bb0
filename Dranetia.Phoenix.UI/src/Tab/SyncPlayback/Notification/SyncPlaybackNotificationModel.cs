/*
 * Holds the message, tooltip and icon shown for a synchronized playback notification. It raises
 * change notifications so a bound view updates when any of them is reassigned. The shorter
 * constructors chain to the three-argument one, reusing the message as the tooltip and looking up
 * the warning image in the application resources.
 */
using System.Windows;
using System.Windows.Media;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback.Notification
{
    public class SyncPlaybackNotificationModel : SeObservableObject
    {
        private string _notificationMessage;
        private string _notificationTooltip;
        private ImageSource _image;

        #region Constructor

        /// <summary>
        /// Message and tooltip are both empty, but the warning image is still resolved.
        /// Application.Current must therefore exist and contain that resource when this runs.
        /// </summary>
        public SyncPlaybackNotificationModel() : this(string.Empty)
        {
        }

        public SyncPlaybackNotificationModel(string notificationMessage) :
            this(notificationMessage, notificationMessage, (ImageSource) Application.Current.FindResource("Warning16x14WarnAImage"))
        {
        }
        /// <summary>
        /// Same as the one-argument form, but with a separate tooltip text.
        /// </summary>
        public SyncPlaybackNotificationModel(string notificationMessage, string notificationTooltip) :
            this(notificationMessage, notificationTooltip, (ImageSource) Application.Current.FindResource("Warning16x14WarnAImage"))
        {
        }

        public SyncPlaybackNotificationModel(string notificationMessage, string notificationTooltip, ImageSource image)
        {
            _notificationMessage = notificationMessage;
            _notificationTooltip = notificationTooltip;
            _image = image;
        }

        #endregion

        #region Properties
        public string NotificationMessage
        {
            get { return _notificationMessage; }
            set
            {
                // Assigning an equal string raises no notification, because strings compare by
                // content.
                if (_notificationMessage != value)
                {
                    _notificationMessage = value;
                    RaisePropertyChanged(() => NotificationMessage);
                }
            }
        }

        public string NotificationTooltip
        {
            get { return _notificationTooltip; }
            set
            {
                if (_notificationTooltip != value)
                {
                    _notificationTooltip = value;
                    RaisePropertyChanged(() => NotificationTooltip);
                }
            }
        }

        public ImageSource Image
        {
            get { return _image; }
            set
            {
                // Images compare by reference, so a new instance of the same picture still raises
                // a change.
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(() => Image);
                }
            }
        }

        #endregion
    }
}
