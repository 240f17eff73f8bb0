/*
 * Tracks the connection state of each known system and reacts when a connection drops. Connect,
 * Disconnect and Reconnect log in or out through the login service, then record the result in a
 * shared dictionary keyed by address and port. The Online, Offline and Failed lists filter that
 * dictionary by state. While listening is on, HTTP failure messages mark the matching site as
 * failed, disable its connection and may show a connection-lost dialog. In single-site mode they
 * also start a one-shot timer that keeps retrying the current system until Reconnect succeeds.
 */
using System;
using System.Timers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.PostLoginChecks;
using Dranetia.Phoenix.UI.Login.Types;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Prime.Systems;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Messages;
using Dranetia.Phoenix.UI.Services.UserConfiguration;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Util.Connection {
    public class ConnectionManager : IConnectionManager {
        /// <summary>
        /// Read once from settings into a static field, so a changed setting only takes effect in a
        /// new process.
        /// </summary>
        private static readonly long CONNECTION_CHECK_INTERVAL_MS = ReadFromSettings.GetMilliseconds(Properties.Settings.Default.ConnectionLostCheckIntervalInSeconds,
           15, 5, 60, false).Value;

        private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
        private readonly IMessenger _messenger;
        private readonly IDispatcher _dispatcher;
        private readonly ILoginManager _loginManager;
        private readonly IUserLoginService _userLoginService;
        private readonly IUserConfigService _userConfigService;
        private readonly ISerRepository _repo;

        private DateTime? _hideConnectionLostWarningUntil;
        /// <summary>
        /// A dismissal silences the connection-lost prompt for this long; dismissing at time T
        /// hides prompts until T plus 300 seconds.
        /// </summary>
        private readonly TimeSpan DISMISS_HIDE_TIMEOUT = TimeSpan.FromSeconds(300);

        /// <summary>
        /// Holds one entry per address and port, written only by AddOrUpdateSystemConnectionStatus;
        /// the public system lists filter its values by ConnectionStatus.
        /// </summary>
        private readonly ConcurrentDictionary<string, SystemModel> _systemConnectionStatus;

        private Timer _checkConnectionTimer;
        private bool _isCheckConnectionTimerActive;

        private readonly object _connectionErrorLock = new object();

        public ConnectionManager(Lazy<IGlobalWindowManager> globalWindowManager, IMessenger messenger, IDispatcher dispatcher, ILoginManager loginManager, IUserLoginService userLoginService, IUserConfigService userConfigService, ISerRepository repo) {
            _globalWindowManagerProvider = globalWindowManager;
            _messenger = messenger;
            _dispatcher = dispatcher;
            _loginManager = loginManager;
            _userLoginService = userLoginService;
            _userConfigService = userConfigService;
            _repo = repo;

            _systemConnectionStatus = new ConcurrentDictionary<string, SystemModel>();

            // Clear out the 'hide warning' when the user fully logs off
            _messenger.Register<RequestUserLogoffMessage>(this, OnRequestUserLogoff);
        }

        public IEnumerable<SystemModel> KnownSystems => _systemConnectionStatus.Values;

        public IEnumerable<SystemModel> OnlineSystems => _systemConnectionStatus.Values.Where(s => s.ConnectionStatus == SystemConnectionState.ConnectSucceeded);

        public IEnumerable<SystemModel> OfflineSystems => _systemConnectionStatus.Values.Where(s => s.ConnectionStatus == SystemConnectionState.Notification);

        public IEnumerable<SystemModel> FailedSystems => _systemConnectionStatus.Values.Where(s => s.ConnectionStatus == SystemConnectionState.ConnectionFailure);

        public bool IsCheckConnectionTimerActive {
            get => _isCheckConnectionTimerActive;
            // Every set, even to the same value, runs HandleCheckConnectionTimer. True starts or
            // restarts the timer, and false stops and disposes it.
            set {
                _isCheckConnectionTimerActive = value;
                HandleCheckConnectionTimer();
            }
        }

        /// <summary>
        /// Matches on SystemId, which ConnectSucceeded fills from the server result. A null or
        /// whitespace id, or a system that never connected, gives false.
        /// </summary>
        public bool IsConnected(string systemId) {
            return !string.IsNullOrWhiteSpace(systemId) &&
                   _systemConnectionStatus.Values.Any(v => systemId.Equals(v.SystemId) && v.ConnectionStatus == SystemConnectionState.ConnectSucceeded);
        }

        public void ListenForSerenityExceptions() {
            // A new listening session starts with the prompt visible, whatever an earlier
            // dismissal set.
            _hideConnectionLostWarningUntil = null;

            _messenger.Register<SerenityHttpRequestExceptionMessage>(this, SerenityHttpRequestExceptionMessageReceived);
        }

        public void StopListeningForSerenityExceptions() {
            _messenger.Unregister<SerenityHttpRequestExceptionMessage>(this);

            _hideConnectionLostWarningUntil = null;
        }

        private void SerenityHttpRequestExceptionMessageReceived(SerenityHttpRequestExceptionMessage msg) {
            // Multiple calls may have different URIs; therefore we need to lock  
            lock (_connectionErrorLock) {
                try {
                    Log.Warn($"Connection Lost: Reason={msg.GetExceptionReason()}, Failed Call={msg.Uri}");

                    // The failed call is traced to a configured site by the host and port of its
                    // URI; a URI that matches no site leaves system null, so only the log, prompt
                    // and lost message follow.
                    var system = _loginManager.ConfigurationModel.Sites.FirstOrDefault(s => s.ServerAddress.Equals(msg.Uri?.Host) && s.ServerPort == msg.Uri?.Port)?.ToSystemModel();
                    // The SER Repository retries a call twice; therefore this message may be fired multiple times for a call
                    if (system != null && !FailedSystems.Any(f => f.MatchesSite(system)) && !OfflineSystems.Any(f => f.MatchesSite(system))) {
                        AddOrUpdateSystemConnectionStatus(system, SystemConnectionState.ConnectionFailure);

                        _repo.ConnectionStore.DisableConnection(system);
                    }

                    var currentTime = DateTime.UtcNow;
                    // Inside the hide window the method returns early, but the finally block still
                    // sends ConnectionLostMessage.
                    if (_hideConnectionLostWarningUntil.HasValue && currentTime <= _hideConnectionLostWarningUntil.Value) {
                        Log.Warn($"User dismissed the connection lost dialog. All connection lost exceptions are ignored for " +
                                 $"{(_hideConnectionLostWarningUntil.Value - currentTime).TotalSeconds} seconds. Failed Call={msg.Uri}");
                        return;
                    }

                    PopUpConnectionLostWindow();
                }
                finally {
                    // Always announce the lost connection, even when no prompt is shown
                    _messenger.Send(new ConnectionLostMessage(msg?.Uri?.Host, msg?.Uri?.Port ?? -1));
                }
            }
        }
        
        public void OnUserDismissedWarning() {
            _hideConnectionLostWarningUntil = DateTime.UtcNow.Add(DISMISS_HIDE_TIMEOUT);

            Log.Info($"User dismissed Connection Lost Dialog which will be be hidden until {_hideConnectionLostWarningUntil.Value}.");
        }

        private void OnRequestUserLogoff(RequestUserLogoffMessage obj) {
            _hideConnectionLostWarningUntil = null;
            IsCheckConnectionTimerActive = false;
        }

        public async Task Connect(SystemModel system, bool clearUserNameAndPasswordOnFailure = true) {
            // Recorded as Connecting before the login attempt, so the system is listed but not
            // counted as online while the attempt runs.
            AddOrUpdateSystemConnectionStatus(system, SystemConnectionState.Connecting);

            try {
                var result = await _userLoginService.AttemptLogin(system);
                if (result.Success) {
                    await ConnectSucceeded(system, result);
                } else {
                    await ConnectFailed(system, result, clearUserNameAndPasswordOnFailure);
                }
            } catch (Exception ex) {
                // Any exception from the attempt or its follow-up steps is logged and only sets
                // the model's status to ConnectionFailure.
                Log.DebugException(ex);
                system.ConnectionStatus = SystemConnectionState.ConnectionFailure;
            }
        }

        private async Task ConnectSucceeded(SystemModel system, LoginAttemptResult result) {
            // This system is still Connecting here, so only other systems count. With a limit of N
            // and N already online, this one is logged out again and marked offline instead of
            // connected.
            if (OnlineSystems.Count() >= SystemsListViewModel.SYSTEM_CONNECTION_LIMIT) {
                // logic to limit the number of systems besides owned system
                await Disconnect(system);
                return;
            }

            system.ConnectionException = null;
            system.ConnectionStatus = SystemConnectionState.ConnectSucceeded;
                        
            try {
                // A failing post-login check is logged and does not stop the connection from being
                // recorded.
                await CommonViewModelLocator.Resolve<PostLoginChecksRunner>().Run(result.SerSystem, system.Address);
            }
            catch (Exception ex) {
                Log.Error($"Error running post login checks", ex);
            }
            
            // Update connection state & system details
            system.Name = result.SerSystem.Name;
            system.SystemId = result.SerSystem.ID;

            AddOrUpdateSystemConnectionStatus(system, SystemConnectionState.ConnectSucceeded);

            // Ensure it will auto-connect (if not already) 
            if (_loginManager.ConfigurationModel.TryUpdateConnectAutomaticallyMsaSites(system, true)) {
                _userConfigService.SaveAutoConnectSystems(_loginManager.ConfigurationModel);
            }

            // The multi-site lost dialog closes only once no system is left in the failed state.
            if (!FailedSystems.Any()) {
                await _globalWindowManagerProvider.Value.CloseOpenedWindows<ConnectionLostMSADialog>(true);
            }

            // Let the login manager know this system is connected and managed
            _userLoginService.ConnectToSystemSucceeded(system);
        }
        
        private Task ConnectFailed(SystemModel system, LoginAttemptResult result, bool clearUserNameAndPasswordOnFailure) {
            system.ConnectionException = result.Exception;
            // The stored state is whatever the login result reports, not always ConnectionFailure.
            AddOrUpdateSystemConnectionStatus(system, result.ConnectionState);

            // Ensure it will not auto-connect (if not already)
            if (_loginManager.ConfigurationModel.TryUpdateConnectAutomaticallyMsaSites(system, false)) {
                _userConfigService.SaveAutoConnectSystems(_loginManager.ConfigurationModel);
            }

            // Credentials are cleared only in multi-site mode, when the caller asks for it, and
            // when the failure is not an HttpRequestException.
            if (_loginManager.ConfigurationModel.UseMultipleSites && clearUserNameAndPasswordOnFailure && !(result.Exception is HttpRequestException)) {
                system.ClearCredentials();
            }

            return Task.CompletedTask;
        }

        public async Task Disconnect(SystemModel system) {
            try {
                // Logout errors are logged and swallowed, and the system is still marked offline
                // below.
                await _userLoginService.AttemptLogout(system);

                // Let the login manager know this system is disconnected
                _userLoginService.DisconnectToSystemSucceeded(system);
            } catch (Exception ex) {
                Log.DebugException(ex);
            }

            AddOrUpdateSystemConnectionStatus(system, SystemConnectionState.Notification);

            // In multi-site mode a manual disconnect also turns off auto-connect on the model and
            // on every matching configured site, then saves that choice.
            if (system.ConnectAutomatically && _loginManager.ConfigurationModel.UseMultipleSites) {
                system.ConnectAutomatically = false;
                _loginManager.ConfigurationModel.Sites.Where(site => site.MatchesSystemModel(system)).ForEach(s => s.ConnectAutomatically = false);

                _userConfigService.SaveAutoConnectSystems(_loginManager.ConfigurationModel);
            }
        }

        public void ClearSystemConnectionStatuses() {
            _systemConnectionStatus?.Clear();
        }
        
        public async Task<bool> Reconnect(SystemModel system) {
            // Asks the repository to turn back on a connection that the failure handler disabled.
            var isConnected = await _repo.ConnectionStore.TryEnableConnection(system);

            if (isConnected) {
                AddOrUpdateSystemConnectionStatus(system, SystemConnectionState.ConnectSucceeded);

                // Success stops the retry timer and clears any dismissal, so a later loss prompts
                // again at once.
                IsCheckConnectionTimerActive = false;
                _hideConnectionLostWarningUntil = null;

                // Sent on the default messenger instance, not the injected one, so receivers must
                // be registered there.
                Messenger.Default.Send(new ConnectionReestablishedMessage(OnlineSystems));
            }

            return isConnected;
        }

        private void AddOrUpdateSystemConnectionStatus(SystemModel system, SystemConnectionState state) {
            system.ConnectionStatus = state;

            // The key joins address and port with no separator: address "srv" on port 8080 gives
            // "srv8080". A later call for the same pair replaces the entry.
            _systemConnectionStatus[$"{system.Address}{system.Port}"] = system;
        }

        private void PopUpConnectionLostWindow() {
            var globalWindowManager = _globalWindowManagerProvider.Value;

            // do not show connection lost due to login window opened
            if (globalWindowManager.GetOpenedWindows<LoginWindow>().FirstOrDefault() != null) {
                return;
            }
            
            // Multi-site mode only shows its dialog and starts no retry timer.
            if (_loginManager.ConfigurationModel.UseMultipleSites) {
                _dispatcher.Dispatch(() => globalWindowManager.ShowWindow<ConnectionLostMSADialog>());
                return;
            }

            // The timer starts even when the dialog is already open, and only the second dialog is
            // held to one copy.
            IsCheckConnectionTimerActive = true;
            if (globalWindowManager.GetOpenedWindows<ConnectionLostDialog>().FirstOrDefault() != null) {
                return;
            }
            _dispatcher.Dispatch(() => globalWindowManager.ShowWindow<ConnectionLostDialog>());
        }
        
        /// <summary>
        /// Runs once per timer start, because AutoReset is false. Setting
        /// IsCheckConnectionTimerActive to !isConnected starts it again after a failed check and
        /// disposes it after a successful one.
        /// </summary>
        private async void CheckConnectionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            var currentSystem = _loginManager?.GetCurrentSystemModel();
            // With no current system there is no retry, and the timer stays stopped until
            // something sets the flag again.
            if (currentSystem == null) {
                return;
            }

            var isConnected = false;
            try {
                // only try to reconnect current system
                isConnected = await Reconnect(currentSystem);
            }
            catch (Exception ex) {
                Log.InfoException(ex);
            }

            // retry check until server is connected again. 
            IsCheckConnectionTimerActive = !isConnected;
        }

        private void HandleCheckConnectionTimer() {
            if (IsCheckConnectionTimerActive) {
                // The timer is built lazily and wired only once; a later true value only restarts
                // it.
                if (_checkConnectionTimer == null) {
                    _checkConnectionTimer = new Timer(CONNECTION_CHECK_INTERVAL_MS);
                    _checkConnectionTimer.Elapsed += CheckConnectionTimer_Elapsed;
                    _checkConnectionTimer.AutoReset = false;
                }

                _checkConnectionTimer.Start();
            }
            else if (_checkConnectionTimer != null) {
                _checkConnectionTimer.Stop();
                // The handler is detached before disposal, so the next activation can build and
                // wire a fresh timer without a double subscription.
                _checkConnectionTimer.Elapsed -= CheckConnectionTimer_Elapsed;
                _checkConnectionTimer.Dispose();
                _checkConnectionTimer = null;
            }
        }
    }
}
