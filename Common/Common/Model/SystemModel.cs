using System;
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// One site the client connects to: where it is, the credentials used, and how the connection stands.
    /// </summary>
    public class SystemModel : ObservableObject
    {
        private string _name;
        private SystemConnectionState _connectionStatus;

        public string Address { get; set; }
        public int Port { get; set; }
        public bool UseSsl { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string AuthToken { get; set; }
        public bool? UseSingleSignOn { get; set; }
        public string SSOTicket { get; set; }
        public string SystemId { get; set; }
        public bool ConnectAutomatically { get; set; }
        public Exception ConnectionException { get; set; }

        /// <summary>
        /// The systems-list entry this site was made from (ToSystemModel), where its login status is shown.
        /// </summary>
        public SystemConfigurationModel SystemConfig { get; set; }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public SystemConnectionState ConnectionStatus
        {
            get => _connectionStatus;
            set => Set(ref _connectionStatus, value);
        }

        /// <summary>
        /// The site's name as the first line of a message about it.
        /// </summary>
        public string NameWithHeader()
        {
            return Name + Environment.NewLine;
        }

        public void ClearCredentials()
        {
            Username = null;
            Password = null;
            AuthToken = null;
        }

        /// <summary>
        /// The values of the user-defined columns of the systems list, from the systems-list entry.
        /// </summary>
        public SystemCustomFields SystemCustomFields => new SystemCustomFields(SystemConfig?.CustomFields);

        /// <summary>
        /// The key two models of the same site share: address (lower case) and port, e.g. "vms1:443".
        /// </summary>
        public string GetUniqueKey()
        {
            return $"{Address?.ToLowerInvariant()}:{Port}";
        }

        /// <summary>
        /// Takes over the other model's site settings and credentials, keeping this instance (and
        /// its connection state); with keepCredentialsIfBlank, blank credentials leave the stored ones.
        /// </summary>
        public void UpdateFrom(SystemModel other, bool keepCredentialsIfBlank)
        {
            Address = other.Address;
            Port = other.Port;
            UseSsl = other.UseSsl;
            UseSingleSignOn = other.UseSingleSignOn;
            ConnectAutomatically = other.ConnectAutomatically;
            SystemConfig = other.SystemConfig;
            Name = other.Name;
            if (!keepCredentialsIfBlank || !string.IsNullOrEmpty(other.Username))
            {
                Username = other.Username;
            }
            if (!keepCredentialsIfBlank || !string.IsNullOrEmpty(other.Password))
            {
                Password = other.Password;
            }
            RaisePropertyChanged(nameof(SystemCustomFields));
        }

        /// <summary>
        /// The same site: same address (case ignored) and port.
        /// </summary>
        public bool MatchesSite(SystemModel other)
        {
            return other != null && string.Equals(Address, other.Address, StringComparison.OrdinalIgnoreCase) && Port == other.Port;
        }
    }
}
