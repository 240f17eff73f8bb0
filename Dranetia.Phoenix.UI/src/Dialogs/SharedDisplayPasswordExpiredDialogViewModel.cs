/*
 * Confirmation dialog view model for an expired shared-display password, offering one
 * change-password button. Pressing it opens a change-password window for the shared-mode user. On
 * success, it stores and saves the new password in the login configuration, then broadcasts it
 * masked in an ExpiredPasswordChangedMessage.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Shared.Messages;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Prime.Configuration;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;
using System;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// ViewModel for dialog displayed when Admin password has expired from server
    /// </summary>
    public class SharedDisplayPasswordExpiredDialogViewModel : ConfirmationDialogViewModel
    {
        private readonly ILoginManager _loginManager;
        private readonly ICustomUiComponent _customUiComponent;
        private readonly ISchedulerFactory _schedulerFactory;

        /// <summary>
        /// serenity error. 
        /// </summary>
        public ISerError SerenityError { get; set; }

        /// <summary>
        /// serenity system. 
        /// </summary>
        public ISerSystem System { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="loginManager"></param>
        /// <param name="customUiComponent"></param>
        public SharedDisplayPasswordExpiredDialogViewModel(ILoginManager loginManager, ICustomUiComponent customUiComponent, ISchedulerFactory schedulerFactory)
            : base(PhoenixStrings.PasswordExpiredSharedDisplayTitle, PhoenixStrings.PasswordExpiredSharedDisplayText, 525)
        {
            _loginManager = loginManager;
            _customUiComponent = customUiComponent;
            _schedulerFactory = schedulerFactory;

            // The button's can-execute callback returns true unconditionally.
            SetButtons(new DialogButtonModel(PhoenixStrings.PasswordExpiredSharedDisplayButtonText, new RelayCommand(ExecuteChangePasswordButton, CanExecuteChangePasswordButton), null));
        }

        /// <summary>
        /// CanExecuteChangePasswordButton
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteChangePasswordButton()
        {
            return true;
        }

        /// <summary>
        /// Execute change password command
        /// </summary>
        private void ExecuteChangePasswordButton()
        {
            try
            {
                // System?.Name passes null for the system name when System is unset.
                var viewModel = new ChangePasswordWindowViewModel(_schedulerFactory, SerenityError, _loginManager.ConfigurationModel.SharedModeUsername, this.System?.Name, true);
                _customUiComponent.ShowChangePasswordWindow(viewModel);
                // ShowSuccessMessage and NewPassword are read right after ShowChangePasswordWindow
                // returns.
                if (viewModel.ShowSuccessMessage)
                {
                    // The configuration is updated and saved before the message is sent, so
                    // listeners see the new password already persisted.
                    _loginManager.ConfigurationModel.SharedModePassword = viewModel.NewPassword;
                    _loginManager.SaveConfiguration(_loginManager.ConfigurationModel);
                    var message = new ExpiredPasswordChangedMessage(new SimpleMaskedText(viewModel.NewPassword), _loginManager.ConfigurationModel.SharedModeUsername);
                    Messenger.Default.Send(message);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged at debug level and swallowed; no message is sent in that
                // case.
                Log.DebugException(ex);
            }
        }
    }
}
