/*
 * Backs the shared display login window. It holds the username, password, single sign-on choice
 * and a notification flag for binding, and it exposes EdgePasswordCommand. The command reads the
 * password from a masked-text control and checks the credentials through LoginInitializer against
 * the injected configuration. It then either closes the window with a true dialog result or shows
 * the notification.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.UI.Login.Components;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login
{
    public class SharedDisplayLoginWindowViewModel : SeViewModelBase
    {
        private readonly LoginInitializer _loginInitializer;

        private readonly ConfigurationModel _config;

        /// <summary>
        /// Backing field for UseSingleSignOn, which raises its change through Set rather than
        /// NotifyPropertyChanged.
        /// </summary>
        private bool _useSingleSignOn;
        /// <summary>
        /// Its parameter array holds the closeable window and the masked-text control; each is
        /// picked out by type, so their order does not matter.
        /// </summary>
        public RelayCommand<object[]> EdgePasswordCommand { get; private set; }

        public SharedDisplayLoginWindowViewModel(LoginInitializer loginInitializer, ConfigurationModel config)
        {
            _loginInitializer = loginInitializer;
            _config = config;

            EdgePasswordCommand = new RelayCommand<object[]>(ExecuteEdgePasswordCommand);
        }

        private string _username;

        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                NotifyPropertyChanged("Username");
            }
        }

        private string _password;

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                NotifyPropertyChanged("Password");
            }
        }

        private bool _isNotificationVisible;

        /// <summary>
        /// Set to true after a failed check; nothing in this class sets it back to false.
        /// </summary>
        public bool IsNotificationVisible
        {
            get { return _isNotificationVisible; }
            set
            {
                _isNotificationVisible = value;
                NotifyPropertyChanged("IsNotificationVisible");
            }
        }

        public bool UseSingleSignOn
        {
            get { return _useSingleSignOn; }
            set { Set(ref _useSingleSignOn, value); }
        }

        private async void ExecuteEdgePasswordCommand(object[] parameters)
        {
            ICloseable windowProvider = parameters.GetFirstOrDefault<ICloseable>();
            IHaveMaskedText maskedText = parameters.GetFirstOrDefault<IHaveMaskedText>();

            // The password is taken from the masked control at execution time rather than through
            // binding.
            Password = maskedText.MaskedText;

            if (await VerifyCredentials())
            {
                windowProvider.DialogResult = true;
                windowProvider.Close();
            }
            else
            {
                IsNotificationVisible = true;
            }
        }

        private async Task<bool> VerifyCredentials()
        {
            // With single sign-on the password is passed as null. The returned system is disposed
            // at once, because only whether it is null matters. A null result means the
            // credentials failed, and using accepts a null resource.
            ISerSystem system = await _loginInitializer.CheckCredentials(Username, UseSingleSignOn? null: Password, UseSingleSignOn, _config, true);
            using (system)
            {
                return (system != null);
            }
        }
    }
}
