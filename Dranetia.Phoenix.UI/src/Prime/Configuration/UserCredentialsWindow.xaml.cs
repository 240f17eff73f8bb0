using GalaSoft.MvvmLight.Ioc;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.ViewModel;
using System;
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// Interaction logic for UserCredentialsWindow.xaml
    /// </summary>
    public partial class UserCredentialsWindow : HighVisibilityDialog
    {
        private UserCredentialsWindowViewModel ViewModel => DataContext as UserCredentialsWindowViewModel;

        public UserCredentialsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model decides the result; the window only copies it across when closing.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Setting Dialog Result results in this exception if the window has already been closed:
            // System.Windows.InvalidOperationException: This operation is valid only while the dialog box is active, that is, after it has called ShowDialog and before the call returns a result.
            // This try/catch will close the dialog window if the exception is encountered.
            if (ViewModel != null)
            {
                try
                {
                    DialogResult = ViewModel.DialogResult;
                }
                catch (InvalidOperationException)
                {
                }
            }
            base.OnClosing(e);
        }
    }

    /// <summary>
    /// View Model model for the UserCredentialsWindow. Exposes the username/password for the user to type in, has
    /// a command to execute when OK is pressed, and exposes a validation state.
    /// </summary>
    public class UserCredentialsWindowViewModel : SeViewModelBase
    {
        private readonly ISingleSignOnService _ssoService;
        private string _title;
        private bool _useSingleSignOn;
        private bool _saveMsaCredentials;

        /// <summary>
        /// This is what the user specified in the user name box.  The validity of this input can be checked using 
        /// <see cref="IsCredentialValid"/>
        /// </summary>
        private string _username = string.Empty;

        private bool _isCredentialValid = true;

        /// <summary>
        /// Starts false so closing without a valid OK reports cancel.
        /// </summary>
        public bool? DialogResult { get; set; } = false;

        public UserCredentialsWindowViewModel(ISingleSignOnService ssoService, string serverAddress)
        {
            _ssoService = ssoService;
            OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object[]>(ExecuteOkCommand, CanExecuteOk);

            Title = string.Format(PhoenixStrings.UserCredentialsTitle, serverAddress);

            WindowsUserName = ssoService.WindowsUserName;

            // A ticket is requested only when a Windows user name is known; otherwise SSOTicket
            // stays unset and HasSSOTicket is false.
            if (WindowsUserName.HasValue())
            {
                SSOTicket = ssoService.GetSSOTicket(serverAddress);
            }
        }

        public System.Windows.Input.ICommand OkCommand { get; private set; }

        /// <summary>
        /// The username the user supplied in the dialog
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(64)]
        public string Username
        {
            get { return _username; }
            set
            {
                // A username change can change whether OK is allowed.
                if (this.Set(ref _username, value, true, "Username"))
                {
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The password of the user supplied in the dialog
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// The title of the Credentials dialog
        /// </summary>
        public string Title
        {
            get { return _title; }
            private set { _title = value; this.NotifyPropertyChanged(); }
        }

        public string SSOTicket { get; }

        public bool HasSSOTicket => SSOTicket.HasValue();

        public bool UseSingleSignOn
        {
            get { return _useSingleSignOn; }
            set
            {
                // Switching single sign-on on or off changes whether OK is allowed, since no typed
                // credentials are needed with it.
                if (this.Set(ref _useSingleSignOn, value, false, "UseSingleSignOn"))
                {
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsCredentialValid
        {
            get { return _isCredentialValid; }
            set
            {
                this.Set(ref _isCredentialValid, value, false, "IsCredentialValid");
            }
        }

        public bool SaveMsaCredentials
        {
            get { return _saveMsaCredentials; }
            set
            {
                this.Set(ref _saveMsaCredentials, value, false, nameof(SaveMsaCredentials));
            }
        }

        public string WindowsUserName { get; }

        /// <summary>
        /// parameters holds the password box first and the closeable window second; fewer than two
        /// disables OK.
        /// </summary>
        private bool CanExecuteOk(object[] parameters)
        {
            if (parameters == null || parameters.Length < 2)
            {
                return false;
            }

            var passwordBox = (IHaveMaskedText) parameters[0];
            // OK needs both a username and a password, unless single sign-on is chosen.
            return (Username.HasValue() && passwordBox.MaskedText.HasValue())
                || UseSingleSignOn;
        }

        private void ExecuteOkCommand(object[] parameters)
        {
            if (parameters == null || parameters.Length < 2)
            {
                return;
            }

            var passwordBox = (IHaveMaskedText) parameters[0];
            var closeable = (ICloseable) parameters[1];

            // The same check as CanExecuteOk is repeated here so that invalid input closes the
            // window with DialogResult left false.
            if ((Username.HasValue() && passwordBox.MaskedText.HasValue())
                || UseSingleSignOn)
            {
                // With single sign-on the Windows user name replaces the typed one and the
                // password is left empty.
                Username = UseSingleSignOn ? _ssoService.WindowsUserName : Username;
                Password = UseSingleSignOn ? string.Empty : passwordBox.MaskedText;

                DialogResult = true;
            }

            // With no closeable given, the result is still set but the window stays open.
            if (closeable == null)
            {
                return;
            }

            closeable.Close();
        }
    }
}
