using System;
using System.Windows;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// The settings kept for one monitor of the workstation.
    /// </summary>
    public class MonitorConfig : SeObservableObject
    {
        private int? _monitorNumber;
        private bool _acceptAllIncomingVideo;
        private ConnectionOption _connectionOption;
        private ConnectionState _connectionState;
        private string _decoderId;
        private bool _hasNonUniqueId;
        private string _monitorNumberNonUniqueText;

        /// <summary>
        /// The screen this entry is for.
        /// </summary>
        public MonitorInfo Monitor { get; set; } = new MonitorInfo();

        /// <summary>
        /// Where the screen sits on the desktop; entries are matched by it.
        /// </summary>
        public Point TopLeft
        {
            get => Monitor.TopLeft;
            set => Monitor.TopLeft = value;
        }

        /// <summary>
        /// The size of the screen.
        /// </summary>
        [XmlIgnore]
        public double Width => Monitor.Width;

        [XmlIgnore]
        public double Height => Monitor.Height;

        /// <summary>
        /// The monitor number as shown; empty when none is set.
        /// </summary>
        [XmlIgnore]
        public string MonitorNumberAsText => MonitorNumber?.ToString() ?? string.Empty;

        public bool AcceptAllIncomingVideo
        {
            get => _acceptAllIncomingVideo;
            set => Set(nameof(AcceptAllIncomingVideo), ref _acceptAllIncomingVideo, value);
        }

        public ConnectionOption ConnectionOption
        {
            get => _connectionOption;
            set => Set(nameof(ConnectionOption), ref _connectionOption, value);
        }

        public string DecoderId
        {
            get => _decoderId;
            set => Set(nameof(DecoderId), ref _decoderId, value);
        }

        [XmlIgnore]
        public ConnectionState ConnectionState
        {
            get => _connectionState;
            set
            {
                if (Set(nameof(ConnectionState), ref _connectionState, value))
                {
                    RaisePropertyChanged(nameof(IsConnected));
                    ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [XmlIgnore]
        public bool IsConnected => ConnectionState == ConnectionState.Connected;

        public event EventHandler ConnectionStateChanged;

        /// <summary>
        /// The screen's device name, which tells the monitors apart.
        /// </summary>
        [XmlIgnore]
        public string MonitorId => Monitor?.DeviceName;

        [XmlIgnore]
        public Exception ConnectionException { get; set; }

        /// <summary>
        /// Another monitor already uses this monitor number or decoder.
        /// </summary>
        [XmlIgnore]
        public bool HasNonUniqueId
        {
            get => _hasNonUniqueId;
            set => Set(nameof(HasNonUniqueId), ref _hasNonUniqueId, value);
        }

        [XmlIgnore]
        public string MonitorNumberNonUniqueText
        {
            get => _monitorNumberNonUniqueText;
            set => Set(nameof(MonitorNumberNonUniqueText), ref _monitorNumberNonUniqueText, value);
        }

        /// <summary>
        /// The monitor number when the configuration window opened.
        /// </summary>
        [XmlIgnore]
        public int? OriginalMonitorNumber { get; set; }

        /// <summary>
        /// The monitor number before the last change.
        /// </summary>
        [XmlIgnore]
        public int? LastMonitorNumber { get; private set; }

        /// <summary>
        /// The number the server knows this monitor by; null when none is set.
        /// </summary>
        public int? MonitorNumber
        {
            get => _monitorNumber;
            set
            {
                var previous = _monitorNumber;
                if (Set(nameof(MonitorNumber), ref _monitorNumber, value))
                {
                    LastMonitorNumber = previous;
                }
            }
        }

        public MonitorConfig Clone()
        {
            var clone = (MonitorConfig)MemberwiseClone();
            clone.Monitor = new MonitorInfo { DeviceName = Monitor.DeviceName, TopLeft = Monitor.TopLeft, Width = Monitor.Width, Height = Monitor.Height };
            return clone;
        }
    }
}
