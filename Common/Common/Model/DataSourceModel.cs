using System.Collections.Generic;
using System.Runtime.Serialization;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A data source (camera, encoder...) as the client shows it, with its live state flags.
    /// </summary>
    [DataContract]
    public class DataSourceModel : SeObservableObject
    {
        private string _dataSourceID;
        private string _systemID;
        private string _name;
        private bool _isAlarmActive;
        private bool _isStreaming;
        private bool _isOnline;
        private bool _isActiveInSequence;

        /// <summary>
        /// Whether a sequencing tab shows the data source in one of its cells now.
        /// </summary>
        public bool IsActiveInSequence
        {
            get => _isActiveInSequence;
            set => Set(ref _isActiveInSequence, value);
        }

        /// <summary>
        /// One line on the data source's state, for a tab mode's diagnostics.
        /// </summary>
        public virtual string DiagnosticsString =>
            $"{DataSourceID} \"{Name}\": online={IsOnline}, streaming={IsStreaming}, alarm={IsAlarmActive}, in sequence={IsActiveInSequence}";

        /// <summary>
        /// Only the three [DataMember] properties are serialized. The state flags, Number and the
        /// plain properties below are left out.
        /// </summary>
        [DataMember]
        public virtual string DataSourceID
        {
            get => _dataSourceID;
            set => Set(ref _dataSourceID, value);
        }

        [DataMember]
        public string SystemID
        {
            get => _systemID;
            set => Set(ref _systemID, value);
        }

        [DataMember]
        public virtual string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// Because the live flags are not serialized, a deserialized copy starts with all of them
        /// false.
        /// </summary>
        public bool IsAlarmActive
        {
            get => _isAlarmActive;
            set => Set(ref _isAlarmActive, value);
        }

        public bool IsStreaming
        {
            get => _isStreaming;
            set => Set(ref _isStreaming, value);
        }

        public bool IsOnline
        {
            get => _isOnline;
            set => Set(ref _isOnline, value);
        }

        private int? _number;

        /// <summary>
        /// Virtual like DataSourceID and Name, so a subclass can supply it; it stays null until
        /// set.
        /// </summary>
        public virtual int? Number
        {
            get => _number;
            set => Set(ref _number, value);
        }

        /// <summary>
        /// These plain properties raise no change notification, so a bound view won't see later
        /// changes.
        /// </summary>
        public bool Ptz { get; set; }

        public StreamingDeviceType DeviceType { get; set; }

        public bool IsAuthenticated { get; set; }

        public string IPAddress { get; set; }

        /// <summary>
        /// Null unless set, because nothing here creates the list.
        /// </summary>
        public List<LinkedPtzInfoModel> LinkedPtzInfoList { get; set; }

        public bool IsLinked { get; set; }

        public bool Recorded { get; set; }

        public bool Recording { get; set; }
    }
}
