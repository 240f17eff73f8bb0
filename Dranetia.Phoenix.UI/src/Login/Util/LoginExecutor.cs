/*
 * Carries out one login attempt for a chosen system configuration and returns a
 * LoginAttemptResult. Run dispatches on the configuration's runtime type. The local admin entry
 * checks credentials locally. The multi-system entry either validates credentials against every
 * saved system or, in no-credentials mode, succeeds without checks. Any other entry logs into a
 * single system with a password or an SSO ticket. All inputs are captured in the constructor, and
 * every path stamps its result with the same configuration, login name and SSO flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Login.PreLoginChecks;
using Dranetia.Phoenix.UI.Login.Types;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login.Util
{
    public class LoginExecutor
    {
        #region FIELDS
        private readonly ILoginManager _loginManager;
        private readonly IUserLoginService _userLoginService;
        private readonly ISingleSignOnService _singleSignOnService;
        private readonly PreLoginCheck _preLoginCheck;
        private readonly SystemConfigurationModel _systemConfiguration;
        private readonly string _loginName;
        private readonly bool _useSingleSignOn;
        /// <summary>
        /// Used only by the multi-system credential validation; the other paths do not observe it.
        /// </summary>
        private readonly CancellationToken _cancellationToken;
        /// <summary>
        /// Saved systems that a multi-system login validates against; that login resets their
        /// LoginStatus values and then rewrites them.
        /// </summary>
        private readonly IList<SystemConfigurationModel> _msaSystemConfigs;
        #endregion

        #region CONSTRUCTOR
        public LoginExecutor(ILoginManager loginManager, IUserLoginService userLoginService, ISingleSignOnService singleSignOnService,
            PreLoginCheck preLoginCheck, SystemConfigurationModel systemConfiguration, string loginName, bool useSingleSignOn, 
            CancellationToken cancellationToken, IList<SystemConfigurationModel> msaSystemConfigs)
        {
            _loginManager = loginManager;
            _userLoginService = userLoginService;
            _singleSignOnService = singleSignOnService;
            _preLoginCheck = preLoginCheck;
            _systemConfiguration = systemConfiguration;
            _loginName = loginName;
            _useSingleSignOn = useSingleSignOn;
            _cancellationToken = cancellationToken;
            _msaSystemConfigs = msaSystemConfigs;
        }
        #endregion

        #region METHODS
        public async Task<LoginAttemptResult> Run(string password)
        {
            // The type checks run in order, so a configuration that is neither local nor
            // multi-system, including a plain SystemConfigurationModel, is treated as a single Vx
            // system.
            if (_systemConfiguration is LocalSystemConfigurationModel)
            {
                return await RunLocalAdminLogin(password);
            }
            else if (_systemConfiguration is MSASystemConfigurationModel)
            {
                // The no-credentials flag is read from the login manager's configuration at call
                // time; when it is set, the password is ignored.
                if (_loginManager.ConfigurationModel.MsaNoCredentialsMode)
                {
                    return await RunMsaNoCredentialsModeLogin();
                }

                return await RunMultiSystemLogin(password);
            }

            return await RunVxSystemLogin(password);
        }

        private LoginAttemptResult CreateLoginAttemptResult(LoginType loginType)
        {
            var result = new LoginAttemptResult
            {
                LoginType = loginType
            };
            SetResultCommonProperties(result);
            return result;
        }

        /// <summary>
        /// RunVxSystemLogin calls this on a result that the login service built, so these values
        /// overwrite whatever the service put there.
        /// </summary>
        private void SetResultCommonProperties(LoginAttemptResult result)
        {
            // manage breadcrumb properties that are common to all logins
            result.SystemConfiguration = _systemConfiguration;
            result.LoginName = _loginName;
            result.UseSingleSignOn = _useSingleSignOn;
        }

        private async Task<LoginAttemptResult> RunLocalAdminLogin(string password)
        {
            var result = CreateLoginAttemptResult(LoginType.LocalAdmin);
            // On bad credentials the result stays unsuccessful with a localized message, and
            // ConnectionState remains Unknown.
            if (_loginManager.IsAdminCredentials(_loginName, password))
            {
                result.SerSystem = new LocalSystem(_loginName);
                result.SerUser = await result.SerSystem.GetUserAsync();
                result.ConnectionState = SystemConnectionState.Connected;
                result.Success = true;
            }
            else
            {
                result.ErrorMessage = PhoenixStrings.LocalAdminLoginFailedDialogMessage;
            }

            return result;
        }

        private async Task<LoginAttemptResult> RunMultiSystemLogin(string password)
        {
            var result = CreateLoginAttemptResult(LoginType.MultiSystem);

            // An empty list fails at once with a message and no validation call, leaving earlier
            // per-system statuses untouched.
            if (!_msaSystemConfigs.Any())
            {
                result.ErrorMessage = PhoenixStrings.MSALoginNoPreviousSystemText;
                return result;
            }

            // Statuses are cleared first, so a system missing from the returned map ends with the
            // default value rather than a stale one from an earlier attempt.
            _msaSystemConfigs.ForEach(sc => sc.LoginStatus = default);

            var systems = _msaSystemConfigs.Select(sc =>
            {
                var system = sc.ToSystemModel();
                system.Username = _loginName;
                // With SSO the password is null. The ticket is cleared in both cases, and every
                // system gets the same login name.
                system.Password = _useSingleSignOn ? null : password;
                system.UseSingleSignOn = _useSingleSignOn;
                system.SSOTicket = null;
                return system;
            }).ToList();

            // The overall status decides success. Each per-system status is then copied back onto
            // its configuration, whatever the outcome.
            var validateCredentialsResult = await _userLoginService.ValidateCredentials(systems, _cancellationToken);
            // Any overall status not listed here leaves Success false and ErrorMessage null.
            switch (validateCredentialsResult.OverallLoginStatus)
            {
                case LoginStatus.OK:
                    result.SerSystem = new MSASystem(_loginName);
                    result.SerUser = await result.SerSystem.GetUserAsync();
                    result.ConnectionState = SystemConnectionState.Connected;
                    result.MSASystems = systems;
                    result.Success = true;
                    break;
                case LoginStatus.ConnectionFailed:
                    result.ErrorMessage = PhoenixStrings.MSALoginConnectionFailedText;
                    break;
                case LoginStatus.Unauthorized:
                    result.ErrorMessage = PhoenixStrings.MSALoginUnauthenticatedText;
                    break;
                case LoginStatus.Error:
                    result.ErrorMessage = PhoenixStrings.MSALoginFailedText;
                    break;
            }

            foreach (var pair in validateCredentialsResult.LoginStatuses)
            {
                // Writes each system's status back, through SystemConfig, to the configuration it
                // was built from.
                pair.Key.SystemConfig.LoginStatus = pair.Value;
            }

            return result;
        }

        private async Task<LoginAttemptResult> RunVxSystemLogin(string password)
        {
            var system = _systemConfiguration.ToSystemModel();

            if (_useSingleSignOn)
            {
                // SSO needs both availability and a non-empty ticket. On success the username
                // comes from the SSO info, and the password is empty in place of the typed one.
                var ssoInfo = await _singleSignOnService.GetSingleSignOnInfo(_systemConfiguration, null, false);
                if (ssoInfo.IsSSOAvailable && ssoInfo.SSOTicket.HasValue())
                {
                    system.Username = ssoInfo.Username;
                    system.Password = string.Empty;
                    system.SSOTicket = ssoInfo.SSOTicket;
                    system.UseSingleSignOn = true;
                }
                else
                {
                    // On failure this returns early with a generic communication message and never
                    // calls the login service.
                    var sso = CreateLoginAttemptResult(LoginType.SingleSystem);
                    sso.ErrorMessage = PhoenixStrings.SerenityCommunicationErrorMessage;
                    return sso;
                }
            }
            else
            {
                system.Username = _loginName;
                system.Password = password;
                // Here the ticket is an empty string, whereas the multi-system login sets it to
                // null.
                system.SSOTicket = string.Empty;
                system.UseSingleSignOn = false;
            }

            // The login service builds the result itself, so success, state and error come from
            // it; only the common properties are set here.
            var result = await _userLoginService.AttemptLogin(system);
            SetResultCommonProperties(result);

            return result;
        }

        /// <summary>
        /// Succeeds without contacting any system or checking a password, building the multi-system
        /// user from the login name alone.
        /// </summary>
        private async Task<LoginAttemptResult> RunMsaNoCredentialsModeLogin()
        {
            var result = CreateLoginAttemptResult(LoginType.MultiSystem);

            result.SerSystem = new MSASystem(_loginName);
            result.SerUser = await result.SerSystem.GetUserAsync();
            result.ConnectionState = SystemConnectionState.Connected;
            result.Success = true;

            // MSA No Credentials Mode should look like MSA upon successful login.
            result.SystemConfiguration.ConfigurationType = Phoenix.DataTypes.Enum.SystemConfigurationType.Msa;
            // The line above changes ConfigurationType on the executor's own configuration object,
            // which the result references rather than copies, so anything else holding that object
            // also sees Msa.
            result.UseSingleSignOn = _useSingleSignOn;

            return result;
        }

        #endregion
    }
}
