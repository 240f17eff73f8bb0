using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// One entry of the workstation's systems list as stored in Configuration.xml: where the system is,
    /// the remembered credentials and how to connect. Two entries are the same system when address
    /// (case ignored) and port match.
    /// </summary>
    [DataContract]
    public class SystemConfigurationModel : SeObservableObject
    {
        private string _serverAlias = string.Empty;
        private string _serverAddress = string.Empty;
        private int _serverPort = 443;
        private bool _serverUseSSL = true;
        private string _userName;
        private string _userPassword;
        private bool _connectAutomatically;
        private LoginStatus? _loginStatus;

        public SystemConfigurationModel()
        {
        }

        public SystemConfigurationModel(string serverAlias, SystemConfigurationType configurationType)
        {
            _serverAlias = serverAlias;
            ConfigurationType = configurationType;
        }

        public SystemConfigurationModel(SystemConfigurationModel source)
        {
            ServerAlias = source.ServerAlias;
            ServerAddress = source.ServerAddress;
            ServerPort = source.ServerPort;
            ServerUseSSL = source.ServerUseSSL;
            UserName = source.UserName;
            UserPassword = source.UserPassword;
            UseSingleSignOn = source.UseSingleSignOn;
            ConnectAutomatically = source.ConnectAutomatically;
            ConfigurationType = source.ConfigurationType;
            CustomSubTitle = source.CustomSubTitle;
            Notes = source.Notes;
            ServerConnectionBandwidth = source.ServerConnectionBandwidth;
            WarnOnInsecureCertificate = source.WarnOnInsecureCertificate;
            UseFixedLatency = source.UseFixedLatency;
            RtpLiveLatencyMs = source.RtpLiveLatencyMs;
            DesiredProtocol = source.DesiredProtocol;
            SystemId = source.SystemId;
            CustomFields = new ObservableCollection<CustomFieldModel>(source.CustomFields.Select(field => new CustomFieldModel(field.Name) { Value = field.Value }));
        }

        /// <summary>
        /// Identifies the entry's system: its address (case ignored) and port.
        /// </summary>
        [XmlIgnore]
        public string Id => $"{ServerAddress?.ToUpperInvariant()}:{ServerPort}";

        [DataMember]
        public string ServerAlias
        {
            get => _serverAlias;
            set => Set(nameof(ServerAlias), ref _serverAlias, value);
        }

        [DataMember]
        public string ServerAddress
        {
            get => _serverAddress;
            set => Set(nameof(ServerAddress), ref _serverAddress, value);
        }

        [DataMember]
        public int ServerPort
        {
            get => _serverPort;
            set => Set(nameof(ServerPort), ref _serverPort, value);
        }

        [DataMember]
        public bool ServerUseSSL
        {
            get => _serverUseSSL;
            set => Set(nameof(ServerUseSSL), ref _serverUseSSL, value);
        }

        [DataMember]
        public string UserName
        {
            get => _userName;
            set => Set(nameof(UserName), ref _userName, value);
        }

        [DataMember]
        public string UserPassword
        {
            get => _userPassword;
            set => Set(nameof(UserPassword), ref _userPassword, value);
        }

        [DataMember]
        public bool UseSingleSignOn { get; set; }

        [DataMember]
        public bool ConnectAutomatically
        {
            get => _connectAutomatically;
            set => Set(nameof(ConnectAutomatically), ref _connectAutomatically, value);
        }

        [DataMember]
        public SystemConfigurationType ConfigurationType { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public ServerConnectionBandwidth ServerConnectionBandwidth { get; set; }

        [DataMember]
        public bool WarnOnInsecureCertificate { get; set; } = true;

        [DataMember]
        public bool UseFixedLatency { get; set; }

        [DataMember]
        public uint RtpLiveLatencyMs { get; set; }

        /// <summary>
        /// The ways the user allows this system's streams to be reached; null when never set.
        /// </summary>
        [DataMember]
        public ProtocolType? DesiredProtocol { get; set; }

        /// <summary>
        /// The allowed ways to reach the streams: every supported transport when none was chosen.
        /// </summary>
        public ProtocolType GetDesiredProtocol()
        {
            return DesiredProtocol ?? ProtocolType.AnySupported;
        }

        [DataMember]
        public string SystemId { get; set; }

        /// <summary>
        /// The values this site holds for the user-defined columns of the systems list.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldModel> CustomFields
        {
            // Created on first read, since a file saved without custom fields leaves it unset.
            get => _customFields ?? (_customFields = new ObservableCollection<CustomFieldModel>());
            set => _customFields = value;
        }

        private ObservableCollection<CustomFieldModel> _customFields;

        /// <summary>
        /// Second line shown under the alias in the login window's systems list.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public string CustomSubTitle { get; set; }

        /// <summary>
        /// Result of the last login to this system; null when none was tried.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public LoginStatus? LoginStatus
        {
            get => _loginStatus;
            set => Set(nameof(LoginStatus), ref _loginStatus, value);
        }

        public bool Matches(string serverAddress, int serverPort)
        {
            return string.Equals(ServerAddress, serverAddress, StringComparison.OrdinalIgnoreCase) && ServerPort == serverPort;
        }

        public bool MatchesSystemModel(SystemModel system)
        {
            return system != null && Matches(system.Address, system.Port);
        }

        /// <summary>
        /// The connection parameters of this entry, for logging in.
        /// </summary>
        public SystemModel ToSystemModel()
        {
            return new SystemModel
            {
                Name = ServerAlias,
                Address = ServerAddress,
                Port = ServerPort,
                UseSsl = ServerUseSSL,
                Username = UserName,
                Password = UserPassword,
                UseSingleSignOn = UseSingleSignOn,
                SystemId = SystemId,
                ConnectAutomatically = ConnectAutomatically,
                SystemConfig = this
            };
        }

        public override bool Equals(object obj)
        {
            return obj is SystemConfigurationModel other && ConfigurationType == other.ConfigurationType && Matches(other.ServerAddress, other.ServerPort);
        }

        public override int GetHashCode()
        {
            return (ServerAddress?.ToUpperInvariant().GetHashCode() ?? 0) ^ ServerPort;
        }
    }
}
