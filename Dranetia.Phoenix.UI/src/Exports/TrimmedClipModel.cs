/*
 * Observable, data-contract-serializable model of one clip trimmed to a start and end time on a
 * data source, with storage and encoding options. Start and End are stored after second
 * truncation, with unspecified kinds marked as UTC, and each change revalidates the range into
 * ValidationErrorMessage. Setting DataSource copies its ID into DataSourceID, and a change of that
 * ID fires an update-message hook. The hook, CheckIsDirty, MinStart, MaxEnd, Validate and Clone
 * are virtual so derived clips can extend them.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using System;
using System.Runtime.Serialization;
using System.Windows;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.Common.Resources;

namespace Dranetia.Phoenix.UI.Exports
{
    [DataContract]
    public class TrimmedClipModel : SeObservableObject, ICloneable
    {
        #region Members
        private DateTime _start;
        private DateTime _end;
        private bool _isLocked;
        private bool _isSelectedInTimeline;
        private string _dataSourceID;
        private string _validationErrorMessage;
        private ISerDataSource _dataSource;
        private string _dataEncodingID;
        /// <summary>
        /// Auto is the storage source until one is given.
        /// </summary>
        private StorageSource _dataStorageSource = StorageSource.Auto;
        #endregion Members

        #region Construction and Destruction
        public TrimmedClipModel()
        {
        }

        /// <summary>
        /// Setting DataSource also fills DataSourceID through UpdateDataSourceProperties.
        /// </summary>
        public TrimmedClipModel(ISerDataSource dataSource, StorageSource dataStorageSource, string dataEncodingID = null) : this()
        {
            DataSource = dataSource;
            DataStorageSource = dataStorageSource;
            DataEncodingID = dataEncodingID;
        }
        #endregion Construction and Destruction

        #region Data Members

        [DataMember]
        public string DataSourceID
        {
            get { return _dataSourceID; }
            set
            {
                // The update-message hook runs only when the ID actually changes.
                if (!string.Equals(_dataSourceID, value))
                {
                    _dataSourceID = value;
                    NotifyPropertyChanged("DataSourceID");
                    SendUpdateExportClipSerDataMessage();
                }
            }
        }

        [DataMember]
        public DateTime Start
        {
            get { return _start; }
            set
            {
                // The value goes through Truncate(TruncateType.Second) before the comparison, so
                // it is compared in the form that will be stored.
                var updatedValue = value.Truncate(TruncateType.Second);
                // compare DateTimeKind as well...
                if (!DateTime.Equals(_start, updatedValue) || _start.Kind != updatedValue.Kind)
                {
                    // DateTime.Equals ignores Kind, hence the extra Kind test above. For example,
                    // with 10:00 Utc stored, setting 10:00 Unspecified still gets here, is stored
                    // again as 10:00 Utc and raises the notifications.
                    _start = FixDateTimeKind(updatedValue);
                    NotifyPropertyChanged("Start");
                    // MinStart returns Start in this class, so it is notified alongside.
                    RaisePropertyChanged(() => MinStart);
                    // The result is ignored; the call exists for whatever an override does.
                    CheckIsDirty();
                    // Runs last, so it checks the stored, kind-fixed value.
                    Validate();
                }
            }
        }

        [DataMember]
        public DateTime End
        {
            get { return _end; }
            set
            {
                var updatedValue = value.Truncate(TruncateType.Second);
                // compare DateTimeKind as well...
                if (!DateTime.Equals(_end, updatedValue) || _end.Kind != updatedValue.Kind)
                {
                    _end = FixDateTimeKind(updatedValue);
                    NotifyPropertyChanged("End");
                    // MaxEnd returns End in this class, so it is notified alongside.
                    RaisePropertyChanged(() => MaxEnd);
                    CheckIsDirty();
                    Validate();
                }
            }
        }

        [DataMember]
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                if (!Equals(_isLocked, value))
                {
                    _isLocked = value;
                    NotifyPropertyChanged("IsLocked");
                }
            }
        }

        #endregion Data Members

        #region Properties

        public ISerDataSource DataSource
        {
            get { return _dataSource; }
            set 
            { 
                if (_dataSource != value)
                {
                    _dataSource = value;
                    NotifyPropertyChanged("DataSource");
                    // A null source leaves DataSourceID as it was, because
                    // UpdateDataSourceProperties skips null.
                    UpdateDataSourceProperties(_dataSource);
                }
            }
        }
        public bool IsSelectedInTimeline
        {
            get { return _isSelectedInTimeline; }
            set {
                if (_isSelectedInTimeline != value)
                {
                    _isSelectedInTimeline = value;
                    NotifyPropertyChanged("IsSelectedInTimeline");
                }
            }
        }

        /// <summary>
        /// Provides a hook to override the minimum start time of this clip.
        /// </summary>
        public virtual DateTime MinStart
        {
            get
            {
                return Start;
            }
        }

        /// <summary>
        /// Provides a hook to override the maximum end time of this clip.
        /// </summary>
        public virtual DateTime MaxEnd
        {
            get
            {
                return End;
            }
        }

        /// <summary>
        /// Unspecified values are relabelled as UTC without shifting the clock time. Local and Utc
        /// values pass through unchanged.
        /// </summary>
        protected static DateTime FixDateTimeKind(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
            return dateTime;
        }

        [DataMember]
        public StorageSource DataStorageSource
        {
            get { return _dataStorageSource; }
            set
            {
                if (_dataStorageSource != value)
                {
                    _dataStorageSource = value;
                    NotifyPropertyChanged("DataStorageSource");
                    // IsEdgeDataStorageSelected is computed from DataStorageSource and has no
                    // setter, so its change is raised here.
                    NotifyPropertyChanged("IsEdgeDataStorageSelected");
                }
            }
        }

        public bool IsEdgeDataStorageSelected
        {
            get { return DataStorageSource == StorageSource.Edge; }
        }

        [DataMember]
        public string DataEncodingID
        {
            get { return _dataEncodingID; }
            set
            {
                if (_dataEncodingID != value)
                {
                    _dataEncodingID = value;
                    NotifyPropertyChanged("DataEncodingID");
                }
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Empty here; called whenever DataSourceID changes.
        /// </summary>
        public virtual void SendUpdateExportClipSerDataMessage()
        { }

        public virtual bool CheckIsDirty()
        {
            return false;
        }

        /// <summary>
        /// Goes through the DataSourceID setter, so the update hook fires when the ID differs.
        /// </summary>
        internal virtual void UpdateDataSourceProperties(ISerDataSource dataSource)
        {
            if (dataSource != null)
            {
                DataSourceID = dataSource.ID;
            }
        }

        /// <summary>
        /// Values go through the setters, so notifications and validation run on the copy. Start is
        /// set before End, so the first Validate sees End at its default DateTime.MinValue and
        /// records an error whenever Start is later; setting End then validates again. DataSource
        /// comes after DataSourceID and overwrites it with the source's ID when the source is not
        /// null. Without an override, the result is a plain TrimmedClipModel.
        /// </summary>
        public virtual object Clone()
        {
            return new TrimmedClipModel
            {
                DataSourceID = DataSourceID,
                DataSource = DataSource,
                Start = Start,
                End = End,
                IsLocked = IsLocked,
                DataStorageSource = DataStorageSource,
                DataEncodingID = DataEncodingID
            };
        }

        /// <summary>
        /// Determines whether two clips are equal in value
        /// </summary>
        internal static bool IsEquivalent(TrimmedClipModel clip1, TrimmedClipModel clip2)
        {
            // IsLocked is not compared, and DateTime.Equals compares ticks only. Clips that differ
            // only in lock state or DateTimeKind therefore count as equivalent.
            if (clip1 == clip2)
            {
                return true;
            }
            if (clip1 == null && clip2 == null)
            {
                return true;
            }
            if (clip1 != null && clip2 == null)
            {
                return false;
            }
            if (clip1 == null && clip2 != null)
            {
                return false;
            }

            return string.Equals(clip1.DataSourceID, clip2.DataSourceID) && 
                            string.Equals(clip1.DataEncodingID, clip2.DataEncodingID) && 
                            DateTime.Equals(clip1.Start, clip2.Start) && 
                            DateTime.Equals(clip1.End, clip2.End) && 
                            clip1.DataStorageSource == clip2.DataStorageSource;
        }
        #endregion Methods

        #region ValidationErrorMessage
        /// <summary>
        /// Holds the validation error message for this clip.
        /// null means there's no error.
        /// </summary>
        public string ValidationErrorMessage
        {
            get { return _validationErrorMessage; }
            set
            {
                if (!string.Equals(_validationErrorMessage, value))
                {
                    _validationErrorMessage = value;
                    NotifyPropertyChanged("ValidationErrorMessage");
                }
            }
        }

        protected virtual void Validate()
        {
            // Start equal to End is valid. Start 12:00:00 with End 11:59:59 is not, and neither is
            // any Start or End later than the current UTC time.
            if (Start > End || Start > DateTime.UtcNow || End > DateTime.UtcNow)
            {
                ValidationErrorMessage = PhoenixStrings.InvalidStartEndTimes;
            }
            else
            {
                ValidationErrorMessage = null;
            }
        }
        #endregion ValidationErrorMessage
    }
}
