using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.Shared.Messages;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login
{
    /// <summary>
    /// Asks for the old and a new password and changes the user's password on the system. NewPassword stays empty
    /// until the change succeeded, so a dismissed window leaves it empty.
    /// </summary>
    public class ChangePasswordWindowViewModel : CommonViewModelBase, IRequestClose
    {
        private readonly ISerUser _user;
        private readonly bool _showSuccessMessage;
        private readonly bool _passwordExpired;
        private readonly bool _sharedMode;
        private string _errorMessage;
        private bool _showSuccessMessageNow;

        public ChangePasswordWindowViewModel(ISchedulerFactory schedulerFactory, ISerError serenityError, string username, string systemName, bool sharedMode = false)
        {
            Username = username;
            _errorMessage = serenityError?.Message;
            // The expired-password error carries the account whose password is to be replaced.
            _user = serenityError?.Resource as ISerUser;
            _passwordExpired = serenityError != null;
            _sharedMode = sharedMode;
            _showSuccessMessage = sharedMode;
            ChangePasswordCommand = new RelayCommand<object>(async p => await ChangePassword(p));
            CancelCommand = new RelayCommand(() => RequestClose?.Invoke(this, EventArgs.Empty));
        }

        public ChangePasswordWindowViewModel(ISchedulerFactory schedulerFactory, ISerUser user, bool showSuccessMessage)
            : this(schedulerFactory, null, user?.Name, null)
        {
            _user = user;
            _showSuccessMessage = showSuccessMessage;
        }

        public event EventHandler RequestClose;

        public string Username { get; }

        /// <summary>
        /// The new password once it has been changed; empty otherwise.
        /// </summary>
        public string NewPassword { get; private set; }

        /// <summary>
        /// True once the password changed and the caller asked to be told so.
        /// </summary>
        public bool ShowSuccessMessage
        {
            get => _showSuccessMessageNow;
            private set => Set(nameof(ShowSuccessMessage), ref _showSuccessMessageNow, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            private set => Set(nameof(ErrorMessage), ref _errorMessage, value);
        }

        /// <summary>
        /// Takes the old, new and confirmed password boxes.
        /// </summary>
        public ICommand ChangePasswordCommand { get; }

        public ICommand CancelCommand { get; }

        private async Task ChangePassword(object parameter)
        {
            var boxes = parameter as object[];
            var oldPassword = (boxes?[0] as IHaveMaskedText)?.MaskedText;
            var newPassword = (boxes?[1] as IHaveMaskedText)?.MaskedText;
            var confirmPassword = (boxes?[2] as IHaveMaskedText)?.MaskedText;
            if (string.IsNullOrEmpty(newPassword) || newPassword != confirmPassword)
            {
                ErrorMessage = PhoenixStrings.ExportConfirmPasswordNotMatchWarningLabel;
                return;
            }
            if (_user == null)
            {
                // Without a signed-in user the system gives no way to reach the account.
                return;
            }

            try
            {
                await _user.ChangePassword(oldPassword, newPassword);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                ErrorMessage = ex.Message;
                return;
            }

            NewPassword = newPassword;
            ShowSuccessMessage = _showSuccessMessage;
            if (_passwordExpired && !_sharedMode)
            {
                // The login window logs in again with the new password.
                Messenger.Default.Send(new ExpiredPasswordChangedMessage(new SimpleMaskedText(newPassword), Username));
            }
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
