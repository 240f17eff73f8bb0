/*
 * Tracks the signed-in user and the workstation configuration for the login flow. The constructor
 * subscribes to UserLoginMessage on the default messenger. On login, the handler sends a logon
 * audit event, sets CurrentUser, and starts a server-time check and a password-expiration check
 * without awaiting them. It then enables a 24-hour repeating timer that reruns the expiration
 * check until UserLoggedOut disables it. ConfigurationModel is the shared state:
 * ConfigurationFileHelper loads and saves it, saves copy into the existing instance, and
 * IsConfigured, GetCurrentSystemModel, GetWorkstationId and the NTP check all read it. Audit
 * events go through the security manager's event repository, and failures are logged rather than
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Login.TimeSyncWarning;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Login
{
    public class LoginManager : SeViewModelBase, ILoginManager
    {
        /// <summary>
        /// A password warning appears only when the expiration is in the future and at most this
        /// many days away.
        /// </summary>
        private const int USER_EXPIRATION_WARNING_DAYS = 7;

        private readonly INtpHelper _ntpHelper;
        private readonly IDispatcher _dispatcher;
        private readonly Lazy<IGlobalWindowManager> _globalWindowManagerProvider;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly IOrchestrator _orchestrator;
        private readonly ISecurityManager _securityManager;
        private readonly IWorkstationDataRepository _workstationDataRepo;
        private readonly IModalDialogService _modalDialogService;

        private bool _passwordWarningInProgress;
        private ISerUser _currentUser;
        private ConfigurationModel _configurationModel = new ConfigurationModel();

        /// <summary>
        /// The timer starts stopped and repeats every 24 hours once login enables it. With no
        /// SynchronizingObject set, Elapsed is raised on a thread-pool thread.
        /// </summary>
        private readonly System.Timers.Timer _checkUserPasswordExpirationTimer = new System.Timers.Timer(TimeSpan.FromHours(24).TotalMilliseconds)
        {
            AutoReset = true,
            Enabled = false
        };

        public LoginManager(IOrchestrator orchestrator, ISecurityManager securityManager, IWorkstationDataRepository workstationDataRepo, INtpHelper ntpHelper,
            IDispatcher dispatcher, Lazy<IGlobalWindowManager> globalWindowManagerProvider, ISchedulerFactory schedulerFactory, IModalDialogService modalDialogService)
        {
            // Only the orchestrator, security manager and workstation repository are required. A
            // null in any of them throws before any field is assigned.
            if (orchestrator == null || securityManager == null || workstationDataRepo == null)
            {
                throw new ArgumentNullException();
            }

            _orchestrator = orchestrator;
            _securityManager = securityManager;
            _workstationDataRepo = workstationDataRepo;
            _ntpHelper = ntpHelper;
            _dispatcher = dispatcher;
            _globalWindowManagerProvider = globalWindowManagerProvider;
            _schedulerFactory = schedulerFactory;
            _modalDialogService = modalDialogService;

            // Login handling is driven entirely by this subscription. The timer handler is
            // attached below, but the timer stays disabled until a UserLoginMessage arrives.
            Messenger.Default.Register<UserLoginMessage>(this, UserLoginMessageReceived);
            _checkUserPasswordExpirationTimer.Elapsed += CheckUserPasswordExpirationWarning;
        }

        #region ILoginManager Interface

        public ConfigurationModel ConfigurationModel
        {
            get => _configurationModel;
            set => Set(ref _configurationModel, value);
        }

        /// <summary>
        /// True only when the current site has a server address and an in-range port, and an admin
        /// username and password hash are both present. Comparing with == true turns a null
        /// anywhere in the chain into false; for example, a null ConfigurationModel yields null ==
        /// true, which is false.
        /// </summary>
        public bool IsConfigured => ConfigurationModel?.CurrentSite?.ServerAddress.HasValue() == true
            && ConfigurationModel?.CurrentSite?.ServerPort.WithinRange() == true
            && ConfigurationModel?.AdminUsername.HasValue() == true
            && ConfigurationModel?.AdminPasswordHash.HasValue() == true;
        
        public ISerUser CurrentUser
        {
            get => _currentUser;
            // Notifies on every assignment, even when the same user is assigned again.
            set
            {
                _currentUser = value;
                NotifyPropertyChanged(nameof(CurrentUser));
            }
        }

        #endregion

        #region Message handlers
        private void UserLoginMessageReceived(UserLoginMessage msg)
        {
            try
            {
                // The audit event takes its UPN from the message, not from CurrentUser, because
                // CurrentUser is only set on the next step.
                PushClientAuditEvent(msg.SerenitySystem, "client/logon", msg.SerenityUser?.UPN).RunAsync();

                CurrentUser = msg.SerenityUser;

                // Neither check is awaited here, so the handler returns without waiting for the
                // time check or the password dialog.
                CheckServerTime(msg.SerenitySystem).RunAsync();
                CheckPasswordExpiration().RunAsync();
                // The first timer-driven check comes one day after login; the immediate check
                // above covers that first day.
                _checkUserPasswordExpirationTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Warns when the server time differs too much from the workstation time.
        /// </summary>
        private async Task CheckServerTime(ISerSystem serSystem)
        {
            // Do not show the NTP warning when application runs on a shared display.

            if (_globalWindowManagerProvider.Value.IsSharedDisplayMode)
            {
                // Returning here skips the NTP server broadcast below as well as the time warning
                // dialog.
                return;
            }

            // A null difference skips the warning but still lets the NTP broadcast run.
            var diff = await serSystem.GetServerTimeDifferenceFromWorkstationTime();

            // The threshold is inclusive: a difference equal to MAX_TIME_DIFFERENCE already shows
            // the warning.
            if (diff != null && diff >= SerSystemExtensions.MAX_TIME_DIFFERENCE)
            {
                var vm = new TimeSyncWarningDialogViewModel(diff.Value);

                // The view model is built on the current thread, and only showing the modal dialog
                // is handed to the dispatcher.
                _dispatcher.Dispatch(() =>
                {
                    _modalDialogService.ShowModalDialog<TimeSyncWarningDialog>(vm, null, WindowStartupLocation.CenterScreen);
                });
            }

            // Determine the NTP Server based on settings in the user's local machine.
            var ntpServer = ConfigurationModel.NtpUseComputerDefault ? _ntpHelper.GetWindowsNtpServer() : ConfigurationModel.NtpServer;

            // The server comes from the Windows NTP setting when NtpUseComputerDefault is set, and
            // from the configured NtpServer otherwise. A null or empty result sends no
            // NtpChangedMessage.
            if (!string.IsNullOrEmpty(ntpServer))
            {
                // SerServer (via the SerenitySystem object in the LoginWindow) doesn't have a standard NTP check.
                Messenger.Default.Send(new NtpChangedMessage(ntpServer));
            }
        }

        /// <summary>
        /// Called by the timer. Starts the process of checking password expiration and showing a warning message.
        /// </summary>
        private void CheckUserPasswordExpirationWarning(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the timer callback returns immediately.
            CheckPasswordExpiration().RunAsync();
        }

        /// <summary>
        /// Runs synchronously and always returns a completed task. PasswordExpiration is treated as
        /// UTC: it is compared with UtcNow and converted with ToLocalTime for display. The flag is
        /// set before the dialog is shown and cleared in finally, so a call arriving before
        /// ShowConfirmationDialog returns shows nothing. The flag is cleared even if building or
        /// showing the dialog throws.
        /// </summary>
        private Task CheckPasswordExpiration()
        {
            if (CurrentUser == null || _passwordWarningInProgress)
            {
                return Task.CompletedTask;
            }

            var expirationDate = CurrentUser.PasswordExpiration;

            // The window is (now, now + 7 days]. An expiration 3.5 days away warns, while one
            // already past or 8 days away does nothing.
            if (expirationDate <= DateTime.UtcNow.AddDays(USER_EXPIRATION_WARNING_DAYS) && expirationDate > DateTime.UtcNow)
            {
                _passwordWarningInProgress = true;

                try
                {
                    var now = DateTime.UtcNow;
                    var remainingTime = expirationDate - now;
                    // TimeSpan.Days truncates, so 3 days 20 hours shows as 3, and anything under
                    // 24 hours shows as 0.
                    var numDays = remainingTime.Days;

                    var localizedDate = expirationDate.ToLocalTime().ToShortDateString();

                    // The title takes the day count and the local short date. Ignore acts as the
                    // cancel button, and the default button opens the change-password flow,
                    // logging any error instead of letting it escape the command.
                    var dialogVm = new ConfirmationDialogViewModel(
                        string.Format(PhoenixStrings.PasswordExpirationWarningTitle, numDays, localizedDate),
                        PhoenixStrings.PasswordExpirationWarningBody,
                        new DialogButtonModel[]
                        {
                            new DialogButtonCancel(PhoenixStrings.IgnoreButtonContent),
                            new DialogButtonDefault(PhoenixStrings.PasswordExpiredSharedDisplayButtonText,
                                new RelayCommand(() =>
                                {
                                    try
                                    {
                                        ShowChangePasswordDialog();
                                    }
                                    catch (Exception e)
                                    {
                                        Log.DebugException("Error changing password: ", e);
                                    }
                                }))
                        })
                    {
                        DialogStatus = Common.Dialogs.DialogStatus.Warning,
                        DialogWidth = 550
                    };

                    _globalWindowManagerProvider.Value.ShowConfirmationDialog(dialogVm);
                }
                finally
                {
                    _passwordWarningInProgress = false;
                }
            }

            return Task.CompletedTask;
        }
#endregion

        /// <summary>
        /// In shared display mode, the model comes from SharedModeSystemConfig, with its username,
        /// password and single sign-on flag replaced by the shared-mode settings. Otherwise, the
        /// current site's model is returned unchanged.
        /// </summary>
        public SystemModel GetCurrentSystemModel()
        {
            SystemModel systemModel;

            if (ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplay)
            {
                systemModel = ConfigurationModel.SharedModeSystemConfig.ToSystemModel();

                systemModel.Username = ConfigurationModel.SharedModeUsername;
                systemModel.Password = ConfigurationModel.SharedModePassword;
                systemModel.UseSingleSignOn = ConfigurationModel.SharedModeUseSSO;
            }
            else
            {
                systemModel = ConfigurationModel.CurrentSite.ToSystemModel();
            }

            return systemModel;
        }

        /// <summary>
        /// All work runs through the dispatcher. The view model is read once
        /// ShowChangePasswordWindow returns. In shared display mode, a successful change stores the
        /// new password as SharedModePassword and saves it, so GetCurrentSystemModel then supplies
        /// the new password.
        /// </summary>
        private void ShowChangePasswordDialog()
        {
            _dispatcher.Dispatch(() =>
            {
                var vm = new ChangePasswordWindowViewModel(_schedulerFactory, CurrentUser, true);

                _globalWindowManagerProvider.Value.ShowChangePasswordWindow(vm);

                if (vm.ShowSuccessMessage && ConfigurationModel.WorkstationMode == WorkstationModeOption.SharedDisplay)
                {
                    ConfigurationModel.SharedModePassword = vm.NewPassword;
                    // Passing ConfigurationModel itself makes CopyFrom copy the instance onto
                    // itself before the file is written and the save message is sent.
                    SaveConfiguration(ConfigurationModel);
                }
            });
        }

        /// <summary>
        /// Only the in-memory sites lose ConnectAutomatically here; nothing in this method saves
        /// the configuration.
        /// </summary>
        public void UserLoggedOut()
        {
            // The UPN is read before CurrentUser is cleared below, so the logoff event names the
            // departing user; the task is not awaited.
            PushClientAuditEvent("client/logoff", CurrentUser?.UPN);
            _checkUserPasswordExpirationTimer.Enabled = false;

            CurrentUser = null;

            // We have a situation where auto connection settings are left turned on for a main user after an admin has signed in.
            // This was causing the app to try and connect as both an admin and a user at the same time on startup.
            // So we'll just cleanly revert the state on logout, because it will only occur if the user explicitly signed out.
            ConfigurationModel.Sites.ForEach(s => s.ConnectAutomatically = false);
        }

        /// <summary>
        /// Sends a logoff audit event only when someone is signed in; the returned task is not
        /// awaited.
        /// </summary>
        public virtual void ApplicationShuttingDown()
        {
            if (CurrentUser != null)
            {
                PushClientAuditEvent("client/logoff", CurrentUser.UPN);
            }
        }

        /// <summary>
        /// string.Equals on two strings is an ordinal, case-sensitive match. Because &amp;&amp;
        /// short-circuits, the password is only validated when the username matches. A null
        /// configuration or any exception yields false, and exceptions are logged.
        /// </summary>
        public virtual bool IsAdminCredentials(string username, string password)
        {
            try
            {
                if (ConfigurationModel != null)
                {
                    return string.Equals(ConfigurationModel.AdminUsername, username)
                           && ConfigurationFileHelper.ValidateAdminPassword(password, ConfigurationModel);
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            return false;
        }

        /// <summary>
        /// Replaces the model through the setter, so listeners are notified. When the helper
        /// returns null, ConfigurationModel becomes null and the method returns false; the save
        /// methods later recreate an empty model.
        /// </summary>
        public virtual bool LoadConfiguration()
        {
            ConfigurationModel = ConfigurationFileHelper.LoadConfiguration();

            return ConfigurationModel != null;
        }

        /// <summary>
        /// The explicit interface member discards the success flag.
        /// </summary>
        void ILoginManager.LoadConfiguration()
        {
            LoadConfiguration();
        }

        /// <summary>
        /// Copies into the existing instance instead of replacing it, so anything holding the
        /// ConfigurationModel reference sees the changes. The order is: copy, update workstation
        /// data, write newConfiguration to file, then broadcast. It returns true whenever no
        /// exception escapes.
        /// </summary>
        public virtual bool SaveConfiguration(ConfigurationModel newConfiguration)
        {
            if (ConfigurationModel == null)
            {
                ConfigurationModel = new ConfigurationModel();
            }

            ConfigurationModel.CopyFrom(newConfiguration);

            SaveWorkstationData(ConfigurationModel.WorkstationMode);
            ConfigurationFileHelper.SaveConfiguration(newConfiguration);

            Messenger.Default.Send(new ConfigurationSavedMessage(ConfigurationModel));

            return true;
        }

        /// <summary>
        /// Replaces only the system list, then writes the whole merged model; unlike
        /// SaveConfiguration, it leaves workstation data untouched.
        /// </summary>
        public virtual bool SaveSystemConfigs(IList<SystemConfigurationModel> systemConfigs)
        {
            if (ConfigurationModel == null)
            {
                ConfigurationModel = new ConfigurationModel();
            }

            ConfigurationModel.CopySystemsFrom(systemConfigs);
            ConfigurationFileHelper.SaveConfiguration(ConfigurationModel);

            Messenger.Default.Send(new ConfigurationSavedMessage(ConfigurationModel));

            return true;
        }

        private void SaveWorkstationData(WorkstationModeOption mode)
        {
            // Reuses the repository's loaded data when present and loads it otherwise.
            var workstationData = _workstationDataRepo.WorkstationData ?? _workstationDataRepo.Load();

            workstationData.WorkstationMode = mode;
            // The communications service starts this program in shared display mode.
            workstationData.UpdateAssemblyPath();
            _workstationDataRepo.Save();
        }

        /// <summary>
        /// Passes a null system, which routes the event to the repository overload that takes no
        /// system ID.
        /// </summary>
        protected Task PushClientAuditEvent(string situationType, string userName)
        {
            return PushClientAuditEvent(null, situationType, userName);
        }

        /// <summary>
        /// GetWorkstationId runs before the try, so only the repository call and its log line are
        /// covered by the catch. The event time is local DateTime.Now, not UTC.
        /// </summary>
        protected async Task PushClientAuditEvent(ISerSystem system, string situationType, string userName)
        {
            var newEvent = new Dranetia.Serenity.Resources.SerNewEvent();
            
            newEvent.SituationType = situationType;
            newEvent.SourceDeviceID = GetWorkstationId();
            newEvent.SourceUserName = userName;
            newEvent.Time = DateTime.Now;
            
            try
            {
                if (system != null)
                {
                    // With a system, the event is recorded against that system's ID.
                    await _securityManager.Repository.Events.AddClientEvent2(system.ID, newEvent);
                }
                else
                {
                    await _securityManager.Repository.Events.AddClientEvent2(newEvent);
                }

                Log.Debug($"Sent ClientEvent2 [ sourceUserName: {userName} situationType: {situationType} ]");
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        /// <summary>
        /// Creates an ID only on the first call that finds it null or empty, for example a
        /// 36-character hyphenated GUID string. It saves the ID through SaveConfiguration, which
        /// also writes workstation data and broadcasts ConfigurationSavedMessage; later calls
        /// return the stored value.
        /// </summary>
        public string GetWorkstationId()
        {
            if (string.IsNullOrEmpty(ConfigurationModel.WorkstationId))
            {
                ConfigurationModel.WorkstationId = Guid.NewGuid().ToString();
                SaveConfiguration(ConfigurationModel);
            }

            return ConfigurationModel.WorkstationId;
        }
    }
}
