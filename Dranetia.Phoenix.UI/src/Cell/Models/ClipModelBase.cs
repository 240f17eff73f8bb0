/*
 * Wraps one clip record and its data source in an observable model that the timeline can display
 * and compare. The constructor copies the record's identity, parses its start and end text into
 * UTC times, and turns the event and framerate strings into ClipType and RecordFramerate values.
 * StartTime, EndTime and ClipType can be changed later and then raise change notifications.
 * ToString and Equals read those current values rather than the raw record.
 */
using System;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Model to allow managation of a particular clip independently inside a cell.
    /// </summary>
    public abstract class ClipModelBase : SeObservableObject, IClipModel, IEquatable<IClipModel>
    {
        private DateTime _startTime;
        private DateTime _endTime;
        private ClipType _clipType;
        private readonly ISerClip _serClip;
        private readonly ISerDataSource _serDataSource;
        private readonly RecordFramerate _framerate;
        private readonly string _dataEncodingID;

        protected ClipModelBase(ISerClip serClip, ISerDataSource serDataSource)
        {
            // A null clip returns at once, so every field, including ClipType and Framerate, keeps
            // its type default instead of the Normal and High defaults set below.
            if (serClip is null)
            {
                return;
            }

            _serClip = serClip;
            _serDataSource = serDataSource;
            _dataEncodingID = serClip.DataEncodingID;

            // A failed parse logs the text and leaves DateTime's default value, which is still
            // passed through the UTC conversion below.
            if (!DateTime.TryParse(_serClip.StartTime, out _startTime))
            {
                Log.Debug("ClipModel failed to parse start time: " + _serClip.StartTime);
            }

            if (!DateTime.TryParse(_serClip.EndTime, out _endTime))
            {
                Log.Debug("ClipModel failed to parse end time: " + serClip.EndTime);
            }

            // We need to make sure all clips are converted to UTC time before
            // setting them for display in the timeline.
            _startTime = _startTime.ToUniversalTime();
            // Parsed text without an offset has Unspecified kind, and ToUniversalTime treats that
            // as local time, so a local wall-clock string is shifted by the machine's offset.
            _endTime = _endTime.ToUniversalTime();

            _clipType = ClipType.Normal;

            // Matching is exact and case-sensitive, so an empty, unknown or differently cased
            // event leaves the clip Normal.
            if (!string.IsNullOrEmpty(_serClip.Event))
            {
                if (_serClip.Event.Equals("alarm"))
                {
                    _clipType = ClipType.Alarm;
                }
                else if (_serClip.Event.Equals("analytic"))
                {
                    _clipType = ClipType.Analytic;
                }
                else if (_serClip.Event.Equals("manual"))
                {
                    _clipType = ClipType.Manual;
                }
                else if (_serClip.Event.Equals("motion"))
                {
                    _clipType = ClipType.Motion;
                }
                else if (_serClip.Event.Equals("event"))
                {
                    _clipType = ClipType.VixMindEvent;
                }
            }

            _framerate = RecordFramerate.High;
            // Only the exact string "low" selects Low; null, empty, "Low" or any other value keeps
            // High.
            if (!string.IsNullOrEmpty(_serClip.Framerate) && _serClip.Framerate.Equals("low"))
            {
                _framerate = RecordFramerate.Low;
            }
        }

        public DateTime StartTime
        {
            get => _startTime;
            set
            {
                // Notifies only on a real change, and values set here are stored as given, not
                // converted to UTC as the constructor's values are.
                if (!_startTime.Equals(value))
                {
                    _startTime = value;
                    RaisePropertyChanged(() => StartTime);
                }
            }
        }

        public DateTime EndTime
        {
            get => _endTime;
            set
            {
                if (!_endTime.Equals(value))
                {
                    _endTime = value;
                    RaisePropertyChanged(() => EndTime);
                }
            }
        }

        public ClipType ClipType
        {
            get => _clipType;
            set
            {
                // Unlike StartTime and EndTime, this setter notifies even when the value is
                // unchanged.
                _clipType = value;
                NotifyPropertyChanged(nameof(ClipType));
            }
        }

        public ISerClip SerClip => _serClip;

        public ISerDataSource SerDataSource => _serDataSource;

        public RecordFramerate Framerate => _framerate;

        public string DataEncodingID => _dataEncodingID;

        public override string ToString()
        {
            // Times are shown in local time, and a missing data source prints an empty name.
            return $"[\"{SerDataSource?.Name}\": Type={ClipType}, Encoding={DataEncodingID}, {StartTime.ToLocalTime()}-{EndTime.ToLocalTime()}]";
        }

        /// <summary>
        /// Framerate and any subclass state such as thumbnails are not compared, so two clips that
        /// differ only there count as equal; a null data source on both sides matches because both
        /// IDs are null.
        /// </summary>
        public bool Equals(IClipModel other)
        {
            if (other is null)
            {
                return false;
            }

            // consider the clip the same if it's matches on 'identifying' properties
            return ClipType == other.ClipType &&
                   StartTime == other.StartTime &&
                   EndTime == other.EndTime &&
                   string.Equals(DataEncodingID, other.DataEncodingID) &&
                   string.Equals(SerDataSource?.ID, other.SerDataSource?.ID) &&
                   SerClip.Equals(other.SerClip);
        }
    }
}
