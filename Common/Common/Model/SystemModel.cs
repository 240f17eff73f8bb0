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

        public void ClearCredentials()
        {
            Username = null;
            Password = null;
            AuthToken = null;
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
