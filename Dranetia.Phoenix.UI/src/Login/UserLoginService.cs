/*
 * Connects the workstation to configured sites, checks credentials, and handles logout,
 * certificate prompts and clock-drift warnings. AttemptLogin adds a connection through the
 * repository's connection store, getting an SSO ticket first when needed. It then checks the
 * licence and the VxPro/enhanced-decoder conflict and loads the user. LoginToServerSucceeded
 * stores the system and user in the security manager, broadcasts messages and restarts the VNC
 * service. ValidateCredentials only probes each system with a throwaway client, and the
 * per-address SystemsCertificateCheck entries from the base class are rebuilt at construction and
 * after every configuration save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Communication.Services;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Dialogs;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Login.TimeSyncWarning;
using Dranetia.Phoenix.UI.Login.Types;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Services.SSO;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Serenity.Utils;
using Unity;

namespace Dranetia.Phoenix.UI.Login
{
    public class UserLoginService : UserLoginServiceBase, IUserLoginService
    {
        /// <summary>
        /// Compared with the HResult of the innermost exception at the end of AttemptLogin: a match
        /// gives Disconnected, and any other failure gives DisconnectedLocked.
        /// </summary>
        private const int CERTIFICATE_ERROR = -2146233087;
        private readonly ISerRepository _repository;
        private readonly ILoginManager _loginManager;
        private readonly ISecurityManager _securityManager;
        private readonly IServiceClientFactory<IMaintenanceService> _maintenanceServiceFactory;
        private readonly IMessenger _messenger;
        private readonly IDecoderFactory _decoderFactory;
        private readonly IDispatcher _dispatcher;
        private readonly INtpHelper _ntpHelper;
        private readonly ISerClientFactory _clientFactory;
        private readonly ISingleSignOnService _singleSignOnService;
        private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
        private readonly IModalDialogService _modalDialogService;

        /// <summary>
        /// Registers on Messenger.Default rather than the injected messenger, and fills the
        /// certificate-check entries right away, so the login manager's configuration is read
        /// during construction.
        /// </summary>
        public UserLoginService(ISerRepository repository,
            ILoginManager loginManager,
            ISecurityManager securityManager,
            IServiceClientFactory<IMaintenanceService> maintenanceServiceFactory,
            IMessenger messenger,
            IDecoderFactory decoderFactory,
            IDispatcher dispatcher,
            Lazy<IGlobalWindowManager> globalWindowManagerProvider,
            INtpHelper ntpHelper,
            ISerClientFactory clientFactory,
            ISingleSignOnService singleSignOnService,
            IModalDialogService modalDialogService)
        {
            _repository = repository;
            _loginManager = loginManager;
            _securityManager = securityManager;
            _maintenanceServiceFactory = maintenanceServiceFactory;
            _messenger = messenger;
            _decoderFactory = decoderFactory;
            _dispatcher = dispatcher;
            _ntpHelper = ntpHelper;
            _clientFactory = clientFactory;
            _singleSignOnService = singleSignOnService;
            _globalWindowManagerProvider = globalWindowManagerProvider;
            _modalDialogService = modalDialogService;

            Messenger.Default.Register<ConfigurationSavedMessage>(this, ConfigurationSavedMessageReceived);
            InitSystemsCertificateCheck();
        }

        public override void CacheServerCertificate(X509Certificate certificate)
        {
            _securityManager.ServerCertificate = certificate;
        }

        /// <summary>
        /// Loads the configuration only when there is no model or no sites, then adds or updates
        /// one certificate-check entry per site, keyed by its server address.
        /// </summary>
        private void InitSystemsCertificateCheck()
        {
            if (_loginManager.ConfigurationModel?.Sites?.Any() != true)
            {
                _loginManager.LoadConfiguration();
            }

            foreach (var system in _loginManager.ConfigurationModel.Sites)
            {
                AddOrUpdateCertificateCheck(system.ToSystemModel(), system.ServerAddress, system.WarnOnInsecureCertificate);
            }
        }

        /// <summary>
        /// Rebuilding after each save lets added sites and changed WarnOnInsecureCertificate flags
        /// take effect without a restart.
        /// </summary>
        private void ConfigurationSavedMessageReceived(ConfigurationSavedMessage obj)
        {
            InitSystemsCertificateCheck();
        }

        /// <summary>
        /// The status is set to Disconnected even when logout throws, but the disconnect message is
        /// sent only when logout returns normally.
        /// </summary>
        public async Task DisconnectAsync(SystemModel system)
        {
            try
            {
                await AttemptLogout(system);
                DisconnectToSystemSucceeded(system);

            }
            catch (Exception ex)
            {
                Log.DebugException(ex);

            }

            system.ConnectionStatus = SystemConnectionState.Disconnected;
        }

        /// <summary>
        /// Returns early on a missing SSO ticket, an unlicensed system or a declined VxPro prompt.
        /// Otherwise Success is true only when a user was loaded, and any failure ends in the
        /// exception-to-state mapping at the bottom.
        /// </summary>
        public async Task<LoginAttemptResult> AttemptLogin(SystemModel site)
        {
            var result = new LoginAttemptResult
            {
                System = site
            };

            // If the SSO service gives no ticket, the result goes back with Success false, no
            // exception and ConnectionState untouched.
            if (site.UseSingleSignOn == true && site.SSOTicket.IsNullOrEmpty())
            {
                site.SSOTicket = _singleSignOnService.GetSSOTicket(site.Address);
                if (site.SSOTicket.IsNullOrEmpty())
                {
                    return result;
                }
            }

            ISerSystem serenitySystem = null;
            // Clears HasWarned for this address so the certificate warning can be shown again on
            // this attempt; addresses with no entry are skipped.
            ResetCertificateWarning(site);
            try
            {
                serenitySystem = await _repository.ConnectionStore.AddConnection(site, _loginManager.GetWorkstationId(), true);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                result.Exception = e;
            }
            finally
            {
                // The ticket is cleared whether or not the connection succeeded, so every later
                // attempt asks the SSO service for a fresh one.
                site.SSOTicket = null;
            }

            if (serenitySystem != null)
            {
                try
                {
                    // this is necessary if the request failed due to cert check
                    site.SystemId = serenitySystem.ID;

                    // An unlicensed system is handed back in SerSystem but with Success false and
                    // state DisconnectedLocked; the connection is not removed here.
                    if (!serenitySystem.IsLicensed)
                    {
                        result.SerSystem = serenitySystem;
                        result.ConnectionState = SystemConnectionState.DisconnectedLocked;
                        return result;
                    }

                    // The Vxpddebug setting skips the decoder check entirely.
                    var disconnectDecoders = true;
                    if (Settings.Default.Vxpddebug)
                    {
                        disconnectDecoders = false;
                    }
                    if (disconnectDecoders)
                    {
                        await CheckForEnhancedDecodersAndVxPro(serenitySystem, result);
                    }

                    // UserCanceled is set only when the user declines the VxPro prompt; that
                    // method has already removed the connection by then.
                    if (result.UserCanceled)
                    {
                        return result;
                    }

                    var serUser = await serenitySystem.GetUserAsync();

                    // A null user falls through with no exception, so Success stays false and
                    // ConnectionState keeps its default.
                    if (serUser != null)
                    {
                        result.Success = true;
                        result.SerSystem = serenitySystem;
                        result.SerUser = serUser;
                        result.ConnectionState = SystemConnectionState.Connected;

                        return result;
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                    result.Exception = e;
                }
            }
            // GetBaseException unwraps nested inner exceptions down to the innermost one, which is
            // both stored and checked for the certificate HResult.
            if (result.Exception != null)
            {
                var exception = result.Exception.GetBaseException();
                result.Exception = exception;
                result.ConnectionState = exception.HResult == CERTIFICATE_ERROR
                                             ? SystemConnectionState.Disconnected
                                             : SystemConnectionState.DisconnectedLocked;
            }

            return result;
        }
        private void ResetCertificateWarning(SystemModel site)
        {
            if (SystemsCertificateCheck.TryGetValue(site.Address, out var cert))
            {
                cert.HasWarned = false;
            }
        }

        /// <summary>
        /// Works on a copy of the list and stops at the first system that yields an ISerSystem,
        /// returning ValidLogin at once. Systems that fail get an entry in LoginStatuses, and a
        /// null system records nothing.
        /// </summary>
        public async Task<ValidateCredentialsResult> ValidateCredentials(IList<SystemModel> systems, CancellationToken token)
        {
            var result = new ValidateCredentialsResult();
            var systemsCopy = systems?.ToList() ?? new();

            if (!systemsCopy.Any())
            {
                result.OverallLoginStatus = LoginStatus.NoSystems;
                return result;
            }

            foreach (var system in systemsCopy)
            {
                ISerenityClient serenityClient = null;
                ISerSystem serSystem = null;
                try
                {
                    // Breaking out still runs the overall-status logic below, so cancelling before
                    // any system has failed leaves LoginStatuses empty and gives NoNetwork.
                    if (token.IsCancellationRequested)
                        break;

                    var taskClientCompletionSource = new TaskCompletionSource<ISerenityClient>();
                    var taskSystemCompletionSource = new TaskCompletionSource<ISerSystem>();
                    // When the token is cancelled, both completion sources become cancelled, so
                    // the WhenAny calls below finish with a cancelled task instead of waiting for
                    // the network.
                    token.Register(() =>
                    {
                        taskClientCompletionSource.TrySetCanceled();
                        taskSystemCompletionSource.TrySetCanceled();
                    });

                    var serverAddress = IpResolver.ResolveToIp(system.Address);
                    if (system.UseSingleSignOn == true && system.SSOTicket.IsNullOrEmpty())
                    {
                        system.SSOTicket = _singleSignOnService.GetSSOTicket(system.Address);
                        if (system.SSOTicket.IsNullOrEmpty())
                        {
                            result.LoginStatuses.TryAdd(system, LoginStatus.InvalidLogin);
                            continue;
                        }
                    }

                    var createClientTask = _clientFactory.CreateClientAsync(serverAddress,
                        system.Username,
                        system.UseSingleSignOn == true ? null : system.Password,
                        system.Port,
                        system.UseSsl,
                        _loginManager.GetWorkstationId(),
                        system.AuthToken,
                        true,
                        this.GetMethodName(nameof(ValidateCredentials)),
                        null,
                        system.UseSingleSignOn == true ? system.SSOTicket : null);
                    // If the cancelled source wins, or client creation faulted, task.Result throws
                    // an AggregateException. The general catch below then inspects its
                    // InnerException.
                    var task = await Task.WhenAny(createClientTask, taskClientCompletionSource.Task);
                    serenityClient = task.Result;
                    var connectToSystemTask = task.Result.GetSystemAsync(true);

                    // The outer await gets whichever task finished first, and the inner await
                    // unwraps it, rethrowing its exception directly rather than wrapped.
                    serSystem = await await Task.WhenAny(connectToSystemTask, taskSystemCompletionSource.Task);

                    if (serSystem != null)
                    {
                        result.OverallLoginStatus = LoginStatus.ValidLogin;
                        return result;
                    }
                }
                catch (SerenityException se) // exception for authentication failure
                {
                    Log.InfoException("Connection failed: Unauthenticated", se);
                    result.LoginStatuses.TryAdd(system, LoginStatus.InvalidLogin);
                }
                catch (Exception e)
                {
                    // A send failure, such as an unreachable host, is recorded as NoNetwork; every
                    // other unexpected failure counts as InvalidLogin.
                    if (e.InnerException is HttpRequestException httpRequestException)
                    {
                        Log.InfoException("Connection failed: Failed to send request", e);
                        result.LoginStatuses.TryAdd(system, LoginStatus.NoNetwork);
                    }
                    else
                    {
                        Log.InfoException("Connection failed", e);
                        result.LoginStatuses.TryAdd(system, LoginStatus.InvalidLogin);
                    }
                }
                finally
                {
                    // Runs on the early ValidLogin return too, so the probe never leaves a live
                    // client or system behind.
                    serSystem?.Dispose();
                    serenityClient?.Dispose();
                    system.SSOTicket = null;
                }

                serenityClient = null;
                serSystem = null;
            }

            // Both kinds present gives Mixed; any InvalidLogin alone gives InvalidLogin; otherwise
            // NoNetwork. For example, {A: InvalidLogin, B: NoNetwork} gives Mixed, and {A:
            // NoNetwork} gives NoNetwork.
            var loginStatuses = result.LoginStatuses.Values;
            if (loginStatuses.Contains(LoginStatus.InvalidLogin) && loginStatuses.Contains(LoginStatus.NoNetwork))
            {
                result.OverallLoginStatus = LoginStatus.Mixed;
            }
            else if (loginStatuses.Contains(LoginStatus.InvalidLogin))
            {
                result.OverallLoginStatus = LoginStatus.InvalidLogin;
            }
            else
            {
                result.OverallLoginStatus = LoginStatus.NoNetwork;
            }

            return result;
        }

        /// <summary>
        /// proceed starts as true and is overwritten with the dialog's answer inside the dispatched
        /// action; the value is read as soon as Dispatch returns.
        /// </summary>
        protected override bool CanProceedInsecureConnection(string serverAddress)
        {
            var proceed = true;
            var globalWindowManager = _globalWindowManagerProvider.Value;
            var dialogViewModel = new CertificateWarningDialogViewModel()
            {
                System = serverAddress,
            };

            _dispatcher.Dispatch(() =>
            {
                proceed = globalWindowManager.ShowCertificateWarningDialog(dialogViewModel);
            });

            return proceed;
        }

        /// <summary>
        /// Acts only when the licence reports a Vxpro system and enhanced decoders exist.
        /// Exceptions are logged and swallowed, so login then carries on as if the check had
        /// passed.
        /// </summary>
        private async Task CheckForEnhancedDecodersAndVxPro(ISerSystem serenitySystem, LoginAttemptResult result)
        {
            try
            {
                var license = await serenitySystem.GetLicenseAsync();

                if (license?.System_Type == SystemType.Vxpro && _decoderFactory.HasEnhancedDecoders)
                {
                    // The flag becomes true only if the confirm button's command runs, so any
                    // other way of closing the dialog counts as declining.
                    var disconnectDecoders = false;
                    _globalWindowManagerProvider.Value.ShowConfirmationDialog(new ConfirmationDialogViewModel
                    (
                        PhoenixStrings.NoEnhancedDecodersWithProTitle,
                        PhoenixStrings.NoEnhancedDecodersWithProText,
                        525,
                        new DialogButtonModel(PhoenixStrings.YesDisconnectDecoders, new RelayCommand(() => disconnectDecoders = true)),
                        new DialogButtonCancel(PhoenixStrings.NoDoNotUseVxProButtonLabel, new RelayCommand(() => disconnectDecoders = false))
                    ));

                    if (disconnectDecoders)
                    {
                        await _decoderFactory.RemoveAllEnhancedDecoders();
                    }
                    else
                    {
                        // On decline, the new connection is removed by ID and the result is marked
                        // as cancelled, so AttemptLogin returns at once.
                        _repository.ConnectionStore.RemoveConnection(serenitySystem.ID);
                        result.Success = false;
                        result.SerSystem = serenitySystem;
                        result.ConnectionState = SystemConnectionState.Disconnected;
                        result.UserCanceled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Builds the site from the configured current site with the given credentials.
        /// ConnectionState is then set to DisconnectedLocked on every path, replacing whatever the
        /// inner AttemptLogin chose, while Success and the other fields are kept.
        /// </summary>
        public async Task<LoginAttemptResult> AttemptLogin(string userName, IHaveMaskedText passwordProvider)
        {
            var result = new LoginAttemptResult();
            try
            {
                var system = _loginManager.ConfigurationModel.CurrentSite.ToSystemModel();
                system.Password = passwordProvider.MaskedText;
                system.Username = userName;
                result = await AttemptLogin(system);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                result.Exception = e;
            }

            result.ConnectionState = SystemConnectionState.DisconnectedLocked;

            return result;
        }

        /// <summary>
        /// Expects result.SerSystem to be non-null, because it is read while matching the connected
        /// site. The order is: security manager updated, current site replaced if given, login
        /// message sent, matching site marked Connected, then the VNC restart awaited.
        /// </summary>
        public async Task LoginToServerSucceeded(LoginAttemptResult result)
        {
            try
            {
                _securityManager.SerSystem = result.SerSystem;
                _securityManager.SerUser = result.SerUser;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            if (result.SystemConfiguration != null)
            {
                _loginManager.ConfigurationModel.CurrentSite = result.SystemConfiguration;
            }

            _messenger.Send(new UserLoginMessage(result.SerSystem, result.SerUser));

            // A site matches when its address equals the system's base URI (case-insensitive) and
            // the ports are equal; the first match wins.
            var connectedSite = _repository.ConnectionStore.GetConnectedSites().FirstOrDefault(sys =>
                string.Equals(sys.Address, result.SerSystem.SerBaseURI, StringComparison.CurrentCultureIgnoreCase) &&
                sys.Port == result.SerSystem.SerBasePort);
            if (connectedSite != null)
            {
                connectedSite.ConnectionStatus = SystemConnectionState.Connected;
                ConnectToSystemSucceeded(connectedSite);
            }

            await Task.WhenAll(RestartTightVncServer());
        }

        public void ConnectToSystemSucceeded(SystemModel site)
        {
            _messenger.Send(new SystemConnectionChangedMessage()
            {
                ConnectedSystem = site
            });
        }

        public void DisconnectToSystemSucceeded(SystemModel site)
        {

            _messenger.Send(new SystemConnectionChangedMessage()
            {
                DisconnectedSystem = site
            });

        }

        /// <summary>
        /// The maintenance call is synchronous, so it runs on the thread pool; a false result or
        /// any exception is only logged.
        /// </summary>
        private async Task RestartTightVncServer()
        {
            try
            {
                var result = await Task.Run(() =>
                {
                    return _maintenanceServiceFactory.Run(s => s.RestartVncService());
                });

                if (result)
                {
                    Log.Debug("Restarted TightVNC Server.");
                }
                else
                {
                    Log.Warn("Failed to restart TightVNC Server.");
                }
            }
            catch (Exception)
            {
                Log.Warn("Could not restart TightVNC. This should only happen when running without the Communication service installed!");
            }
        }

        /// <summary>
        /// With a site, only that connection is removed, with no status change or message. Without
        /// one, every connected site is removed, marked Disconnected and announced. Repository data
        /// is cleared in both cases, and all work is done before the completed task is returned.
        /// </summary>
        public Task AttemptLogout(SystemModel site = null)
        {
            if (site != null)
            {
                _repository.ConnectionStore.RemoveConnection(site);
            }
            else
            {
                foreach (var connectedSite in _repository.ConnectionStore.GetConnectedSites())
                {
                    _repository.ConnectionStore.RemoveConnection(connectedSite);
                    connectedSite.ConnectionStatus = SystemConnectionState.Disconnected;
                    DisconnectToSystemSucceeded(connectedSite);
                }
            }

            _repository.ClearData();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Out-of-sync systems are matched to connected sites by SystemId, and each site's drift is
        /// taken from its tuple's Item2. The dialog is shown through the dispatcher only when at
        /// least one site matches.
        /// </summary>
        public async Task CheckTimeOnSystemsAsync()
        {
            var systemsOutOfSync = await GetSystemsOutOfSync();

            if (systemsOutOfSync.Any())
            {
                var timeSyncWarningModels = _repository.ConnectionStore.GetConnectedSites().Where(site => systemsOutOfSync.Any(sys => sys.Item1.ID == site.SystemId))
                    .ToList()
                    .Select(sm => new TimeSyncWarningModel(sm.Name, sm.Address, systemsOutOfSync.FirstOrDefault(t => t.Item1.ID == sm.SystemId).Item2))
                    .ToList();
                if (timeSyncWarningModels.Any())
                {
                    var timeSyncWarningDialogViewModel = new TimeSyncWarningDialogViewModel(timeSyncWarningModels);

                    _dispatcher.Dispatch(() => _modalDialogService.ShowModalDialog<TimeSyncWarningDialog>(
                        timeSyncWarningDialogViewModel, null, WindowStartupLocation.CenterScreen));
                }
            }
        }

        private async Task<IList<Tuple<ISerSystem, TimeSpan>>> GetSystemsOutOfSync()
        {
            var connectedSystems = _repository.ConnectionStore.GetConnectedSystems();
            // A synchronized collection is used because the parallel checks may add entries
            // concurrently.
            var systemsOutOfSync = new SynchronizedCollection<Tuple<ISerSystem, TimeSpan>>();

            await connectedSystems.ParallelForEachAsync(sys => { return CheckTimeOnSystemAsync(sys, systemsOutOfSync); });

            return systemsOutOfSync.ToList();
        }

        private async Task CheckTimeOnSystemAsync(ISerSystem serSystem, IList<Tuple<ISerSystem, TimeSpan>> systemsOutOfSync)
        {
            try
            {
                // Do not compare the time if the site is disconnected
                if (serSystem != null)
                {
                    var difference = await serSystem.GetServerTimeDifferenceFromWorkstationTime();
                    // The threshold is inclusive: a drift exactly equal to MAX_TIME_DIFFERENCE is
                    // reported. A null difference is ignored.
                    if (difference != null && difference >= SerSystemExtensions.MAX_TIME_DIFFERENCE)
                    {
                        systemsOutOfSync.Add(new Tuple<ISerSystem, TimeSpan>(serSystem, difference.Value));
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        /// A current local-admin user passes without a prompt. Otherwise only an explicit true from
        /// the dialog counts, and false or null gives false.
        /// </summary>
        public bool PromptForLocalAdminIfNeeded()
        {
            var success = false;
            if (_securityManager.SerUser?.IsLocalAdmin == true)
            {
                success = true;
            }
            else
            {
                success = _globalWindowManagerProvider.Value.ShowLocalAdminLoginDialog() == true;
            }

            return success;
        }
    }
}
