using System;
using System.Windows.Media;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Represents a Thumbnail at a particular time.
    /// Intended for sequential indexing of thumbnails on requested time intervals.
    /// </summary>
    public class ThumbnailModel : SeObservableObject
    {
        private ImageSource _thumbnail;
        private DateTime _timeStamp;

        /// <summary>
        /// The thumbnail.
        /// Typically pixel dimensions of of 80 x 45.
        /// Note that ImageSource are both Freezable object hence thread-safe
        /// </summary>
        public ImageSource Thumbnail
        {
            // Setting the same instance raises no notification.
            set
            {
                if (_thumbnail != value)
                {
                    _thumbnail = value;
                    RaisePropertyChanged(() => Thumbnail);
                }
            }
            get => _thumbnail;
        }

        /// <summary>
        /// The time the thumbnail represents.
        /// </summary>
        public DateTime TimeStamp
        {
            // Setting an equal time raises no notification.
            set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    RaisePropertyChanged(() => TimeStamp);
                }
            }
            get => _timeStamp;
        }
    }
}
