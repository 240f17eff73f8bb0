using System.Runtime.CompilerServices;
using System;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Prime.Salvo.Models {
    /// <summary> Destination model. </summary>
    public class DestinationModel: SeObservableObject {
        #region private properties


        /// <summary> Name of the model. </summary>
        private string _name;

        /// <summary> The status. </summary>
        private DestinationStatus _status;

        /// <summary> The system. </summary>
        private readonly SystemModel _system;

        /// <summary> Unique identifier for the current request. </summary>
        private Guid _currentRequestId;
        #endregion
        /// <summary> Initializes a new instance of the <see cref="DestinationModel"/> class. </summary>
        ///
        /// <param name="serDevice">    The ser device. </param>
        /// <param name="system">       The system. </param>
        public DestinationModel(ISerDevice serDevice, SystemModel system): this(serDevice?.Name, DestinationTypeEnum.Device, serDevice?.Id, null, system) {
            SerDevice = serDevice;
            // Set after the chained constructor, so device-based destinations always start as
            // Unknown; the other constructor leaves the enum default.
            Status = DestinationStatus.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DestinationModel"/> class.
        /// <para/>
        /// Most of the time instances of this class should be created with an ISerDevice so you call 
        /// constructor that takes one of those instead of this.
        /// </summary>
        /// 
        /// <param name="name">             The device name. </param>
        /// <param name="destinationType">  Type of the destination. </param>
        /// <param name="deviceId">         Identifier for the device. </param>
        /// <param name="monitorId">        Identifier for the monitor. </param>
        /// <param name="system">           The system. </param>
        public DestinationModel(string name, DestinationTypeEnum destinationType, string deviceId, string monitorId, SystemModel system) {
            Name = name;
            _system = system;

            // A new SerDestination is built per model, linking the device or monitor ids to the
            // system's id.
            SerDestination = new SerDestination {
                               DestinationType = destinationType, DestinationUuid = deviceId, MonitorId = monitorId, SystemId = system.SystemId
                           };
        }

        /// <summary> Gets or sets the status of the ser device. </summary>
        /// <value> The status of the ser device. </value>
        public DestinationStatus Status {
            get { return _status; }
            set {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        /// <summary>   Gets or sets the name of the device. </summary>
        /// <value> The name of the device. </value>
        public string Name {
            get { return _name; }
            set {
                // Notifies only on a real change. Status, by contrast, notifies on every set.
                if(!string.Equals(_name, value)) {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        /// <summary>   Gets or sets information describing the ser destination. </summary>
        /// <value> Information describing the ser destination. </value>
        public ISerDestination SerDestination { get; private set; }

        /// <summary>   Gets or sets information describing the ser device. </summary>
        /// <value> Information describing the ser device. </value>
        public ISerDevice SerDevice { get; private set; }

        /// <summary> Determines whether this object is a monitor wall. </summary>
        /// <returns> True if this object is a monitor wall, false if not. </returns>
        public bool IsMonitorWall {
            get { return SerDevice is null ? false : SerDevice.DeviceType == DeviceType.MONITOR_WALL; }
        }

        /// <summary> Gets the monitor suffix. </summary>
        /// <value> The monitor suffix. </value>
        private string MonitorSuffix {
            get {
                // On a monitor wall the monitor word is dropped. Example: "Lobby / Monitor 3" for
                // a normal device and "Lobby / 3" for a wall.
                var monitorText = IsMonitorWall ? "" : PhoenixStrings.MonitorText + " ";
                return !string.IsNullOrEmpty(SerDestination.MonitorId) ? " / " + monitorText + SerDestination.MonitorId : string.Empty;
            }
        }


        /// <summary>   Gets the name of the ser device. </summary>
        /// <value> The name of the ser device. </value>
        public string NamePlusMonitorSuffix {
            // Falls back to the bare name when there is no monitor id.
            get { return !string.IsNullOrEmpty(MonitorSuffix) ? Name + MonitorSuffix : Name; }
        }

        /// <summary>   Gets the name of the system. </summary>
        /// <value> The name of the system. </value>
        public string SystemName {
            get { return _system?.Name; }
        }

        /// <summary>   Gets or sets unique identifier for the current request. </summary>
        /// <value> Unique identifier for the current request. </value>
        public Guid CurrentRequestId {
            get { return _currentRequestId; }
            set { base.Set(ref _currentRequestId, value); }
        }


        #region object overrides

        /// <summary>   Returns a string that represents the current object. </summary>
        /// <returns>   A string that represents the current object. </returns>
        public override string ToString() {
            return NamePlusMonitorSuffix;
        }

        /// <summary>   Query if this object is equal to a given object. </summary>
        /// <param name="obj">  The obj to compare to this object. </param>
        /// <returns>
        /// True if the objects are considered equal, false if they are not.
        /// </returns>
        public override bool Equals(object obj) {
            var that = obj as DestinationModel;

            if(that is null) {
                return false;
            }

            // Device and destination are compared with ==, which is reference equality unless
            // their types overload it, so two models for equal but separate objects are unequal.
            return string.Equals(Name, that.Name) && Status == that.Status && SerDevice == that.SerDevice && SerDestination == that.SerDestination;
        }

        /// <summary>   Returns a hash code for this object. </summary>
        /// <returns>   A hash code for this object. </returns>
        public override int GetHashCode() {
            // Adding 2 keeps the seed non-zero for the first enum values, and zero hash parts are
            // skipped. Otherwise one zero would turn the whole product to zero.
            var hash = (int)Status + 2;
            var stringHash = Name?.GetHashCode();
            // The product may overflow; in the default unchecked context it wraps around and does
            // not throw.
            if(stringHash != null && stringHash != 0) hash *= (int)stringHash;
            stringHash = SerDestination?.GetHashCode();
            if(stringHash != null && stringHash != 0) hash *= (int)stringHash;
            stringHash = SerDevice?.GetHashCode();
            if(stringHash != null && stringHash != 0) hash *= (int)stringHash;
            return hash;
        }

        #endregion
    }
}
