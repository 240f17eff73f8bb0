/*
 * Logs in to a Serenity server and installs the resulting system and user on the shared security
 * manager. The server comes from a ConfigurationModel: in shared mode its SharedModeSystemConfig,
 * falling back to CurrentSite, otherwise CurrentSite. LoginWithProvidedCredentials creates the
 * client, and LoginAndInitialize then fetches system and user, records the connection and reports
 * problems in a dialog, handing SerenityExceptions to the base-class handler. The last
 * configuration passed in is kept in _currentConfigModel, which LoginAndInitialize and
 * Authenticate read, so a call that supplies a configuration must come first.
 */
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Transport;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Login.Components
{
    public class LoginInitializer : LoginInitializerBase
    {
        private readonly ISecurityManager _securityManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISerClientFactory _serClientFactory;
        private readonly ILoginManager _loginManager;
        private readonly ISingleSignOnService _singleSignOnService;

        /// <summary>
        /// Set by both LoginAndInitializeSecurityManager overloads; it stays null until one of them
        /// runs.
        /// </summary>
        private ConfigurationModel _currentConfigModel;

        public LoginInitializer(ISecurityManager securityManager, IGlobalWindowManager windowManager,
            ISerClientFactory clientFactory, ILoginManager loginManager, ISchedulerFactory schedulerFactory,
            ISingleSignOnService singleSignOnService) : base(schedulerFactory)
        {
            _securityManager = securityManager;
            _globalWindowManager = windowManager;
            _serClientFactory = clientFactory;
            _loginManager = loginManager;
            _singleSignOnService = singleSignOnService;
        }

        /// <summary>
        /// Stores the configuration, builds a SystemModel from the credentials and the chosen
        /// server, and logs in with the same sharedMode so the connection uses the same server
        /// selection.
        /// </summary>
        public async Task<bool> LoginAndInitializeSecurityManager(string username, string password, bool useSSO, ConfigurationModel model, bool sharedMode)
        {
            _currentConfigModel = model;
            var systemModel = GetSystemModel(username, password, useSSO, GetSystemConfig(_currentConfigModel, sharedMode));
            return await LoginAndInitialize(systemModel, sharedMode);
        }

        /// <summary>
        /// Example: sharedMode true with SharedModeSystemConfig null returns CurrentSite;
        /// sharedMode false ignores SharedModeSystemConfig entirely.
        /// </summary>
        private SystemConfigurationModel GetSystemConfig(ConfigurationModel config, bool sharedMode)
        {
            if (!sharedMode)
            {
                return config.CurrentSite;
            }

            return config.SharedModeSystemConfig ?? config.CurrentSite;
        }

        /// <summary>
        /// Always logs in with the non-shared server selection, through the single-argument
        /// LoginAndInitialize.
        /// </summary>
        private async Task<bool> LoginAndInitializeSecurityManager(SystemModel systemModel, ConfigurationModel model)
        {
            _currentConfigModel = model;
            return await LoginAndInitialize(systemModel);
        }

        /// <summary>
        /// With SSO a ticket is fetched for the server and the password is replaced by null;
        /// without SSO no ticket is sent. The workstation id comes from the login manager.
        /// </summary>
        public async Task<ISerenityClient> LoginWithProvidedCredentials(string username, string password, bool useSSO, ConfigurationModel model, bool sharedMode)
        {
            var systemConfig = GetSystemConfig(model, sharedMode);
            var ssoTicket = useSSO ? _singleSignOnService.GetSSOTicket(systemConfig.ServerAddress) : null;
            return await _serClientFactory.CreateClientAsync(systemConfig.ServerAddress, username, useSSO ? null : password,
                systemConfig.ServerPort, systemConfig.ServerUseSSL,
                _loginManager.GetWorkstationId(), null, true,
                this.GetMethodName(),null,ssoTicket);
        }

        /// <summary>
        /// Base-class entry point; it always uses the non-shared server selection.
        /// </summary>
        public override Task<bool> LoginAndInitialize(SystemModel systemModel)
        {
            return LoginAndInitialize(systemModel, false);
        }

        /// <summary>
        /// Returns true only when a client, system and user were obtained, the system is licensed
        /// and no exception occurred. The server address is taken again from _currentConfigModel,
        /// not from systemModel's address fields.
        /// </summary>
        public async Task<bool> LoginAndInitialize(SystemModel systemModel, bool sharedMode)
        {
            try
            {
                string errorMessage = null;

                // UseSingleSignOn is nullable, and null is treated as no SSO.
                var serenityClient = await LoginWithProvidedCredentials(systemModel.Username, systemModel.Password, systemModel.UseSingleSignOn ?? false, _currentConfigModel, sharedMode);

                if (serenityClient != null)
                {
                    var serenitySystem = await serenityClient.GetSystemAsync(true);

                    if (serenitySystem != null)
                    {
                        // The checks do not stop early: an unlicensed system with a null user ends
                        // with the communication message, because it is assigned last.
                        if (!serenitySystem.IsLicensed)
                        {
                            errorMessage = PhoenixStrings.SerenityLicenseRequiredErrorMessage;
                        }

                        var user = await serenitySystem.GetUserAsync();

                        if (user == null)
                        {
                            errorMessage = PhoenixStrings.SerenityCommunicationErrorMessage;
                        }

                        // System and user are stored even when a check above failed, before the
                        // error dialog and the false return.
                        _securityManager.SerSystem = serenitySystem;
                        _securityManager.SerUser = user;
                        // The connection is recorded only when a repository and connection store
                        // exist.
                        _securityManager.Repository?.ConnectionStore?.AddConnection(systemModel, true);
                    }
                    else
                    {
                        errorMessage = PhoenixStrings.SerenityCommunicationErrorMessage;
                    }
                }
                else
                {
                    errorMessage = PhoenixStrings.ConnectionTestServerFailedMessage;
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    ShowLoginFailedMessage(errorMessage);
                    return false;
                }
            }
            catch (SerenityException we)
            {
                // Serenity errors go to the base-class handler, whose result becomes the return
                // value.
                return await HandleLoginException(we, systemModel);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the password into the stored configuration's shared-mode password before logging
        /// in again with that configuration.
        /// </summary>
        protected override async Task<bool> Authenticate(SystemModel systemModel)
        {
            _currentConfigModel.SharedModePassword = systemModel.Password;
            return await LoginAndInitializeSecurityManager(systemModel, _currentConfigModel);
        }

        protected override void ShowFailedMessage(string errorMessage, string title)
        {
            if (errorMessage != null)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(title, errorMessage, new[]
                  {
                        new DialogButtonCancel(PhoenixStrings.OkButton, null)
                  }));
            }
        }

        /// <summary>
        /// Only opens the change-password window and reports success at once, without waiting for
        /// the change.
        /// </summary>
        protected override Task<bool> PerformChangePassword(ChangePasswordWindowViewModel changePasswordViewModel, SystemModel systemModel)
        {
            _globalWindowManager.ShowChangePasswordWindow(changePasswordViewModel);
            return Task.FromResult(true);
        }

        private SystemModel GetSystemModel(string username, string password, bool useSSO, SystemConfigurationModel systemConfig)
        {
            var systemModel = new SystemModel
            {
                Username = username,
                Password = password,
                UseSingleSignOn = useSSO
            };

            // Without a server configuration the model holds only the credentials and the SSO
            // flag.
            if (systemConfig != null)
            {
                systemModel.Address = systemConfig.ServerAddress;
                systemModel.Name = systemConfig.ServerAlias;
                systemModel.Port = systemConfig.ServerPort;
                systemModel.UseSsl = systemConfig.ServerUseSSL;
            }

            return systemModel;
        }

        /// <summary>
        /// Returns the server's system for the given credentials, or null on any failure, and only
        /// SerenityExceptions are logged. With SSO the password is nulled here and again in
        /// LoginWithProvidedCredentials, and the security manager is left unchanged.
        /// </summary>
        public async Task<ISerSystem> CheckCredentials(string username, string password, bool useSSO, ConfigurationModel model, bool sharedMode)
        {
            try
            {
                var client = await LoginWithProvidedCredentials(username, useSSO ? null : password, useSSO, model, sharedMode);
                return await client.GetSystemAsync(true);
            }
            catch (Exception ex)
            {
                var se = ex as SerenityException;
                if (se != null)
                {
                    Log.DebugException(se);
                }
            }
            return null;
        }
    }
}
