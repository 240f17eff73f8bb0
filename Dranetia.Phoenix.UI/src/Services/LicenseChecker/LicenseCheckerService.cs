/*
 * Checks connected systems for licenses that are near or past expiration and shows warning dialogs
 * for them. Checks start in two ways: a connection-change message naming newly connected systems,
 * or a one-shot hourly timer that is started on login and restarted after each recheck. Every
 * batch goes through CheckLicensesForSystems, which runs batches one at a time behind a semaphore.
 * It collects a CheckLicensesInfo per system, merges them, and then shows dialogs in a fixed
 * order. Login and logoff cancel a running batch through a shared CancellationTokenSource field.
 * Snooze and dismiss choices are saved as warning keys through the workspace manager and read back
 * on later checks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs.ExpirationWarning;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using static Dranetia.Phoenix.Common.Extensions.TaskExtensions;
using static Dranetia.Phoenix.Common.Extensions.StringExtensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using static Dranetia.Phoenix.Common.Resources.PhoenixStrings;
using static Dranetia.Serenity.Utils.EnumMemberExtensions;

namespace Dranetia.Phoenix.UI.Services.LicenseChecker
{
    public class LicenseCheckerService : SeManagerBase, ILicenseCheckerService
    {
        /// <summary>
        /// IsExpiringSoon warns when the expiration minus the server time is at most 30 days. A
        /// date 10 days ahead warns, and so does one already past, but a date 45 days ahead does
        /// not.
        /// </summary>
        private static readonly TimeSpan EXPIRATION_WARNING_TIMESPAN = TimeSpan.FromDays(30);
        /// <summary>
        /// A system is rechecked by the timer only after at least a day since its last recorded
        /// check. A check 23 hours ago is skipped and one 24 hours ago is included.
        /// </summary>
        private static readonly TimeSpan REPEAT_WARNING_TIMESPAN = TimeSpan.FromDays(1);
        private static readonly TimeSpan REPEAT_CHECK_TIMER_INTERVAL = TimeSpan.FromHours(1);
        /// <summary>
        /// The three snooze suffixes are joined to a system id by GetSnoozedWarningKey, one per
        /// dialog type.
        /// </summary>
        private const string SNOOZE_LICENSE_SUP_WARNINGS_KEY = "SnoozeLicenseSupExpirationWarnings";
        private const string SNOOZE_LICENSE_FEATURE_WARNINGS_KEY = "SnoozeLicenseFeatureExpirationWarnings";
        private const string SNOOZE_LICENSE_EVAL_WARNINGS_KEY = "SnoozeLicenseEvalExpirationWarnings";
        /// <summary>
        /// Replaces a null or empty system id when snooze keys are built.
        /// </summary>
        private const string LOCAL_SYSTEM_ID = "Local";
        /// <summary>
        /// A snooze lasts this many days, counted from the current UTC time.
        /// </summary>
        private const int SNOOZE_LICENSE_WARNINGS_DAYS = 7;

        private readonly ICustomUiComponent _customUiComponent;
        private readonly ILoginManager _loginManager;
        private readonly IDispatcher _dispatcher;
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly IWorkspaceManager _workspaceManager;
        /// <summary>
        /// Records the last check of each system id. The entry is written even when every warning
        /// is snoozed, but not when the check throws first. Ids missing from the map are rechecked
        /// on the next tick.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTimeOffset> _systemCheckTimes = new ConcurrentDictionary<string, DateTimeOffset>();
        /// <summary>
        /// This is a one-shot timer. It is started by OnUserLoggedIn and restarted at the end of
        /// RecheckLicenses.
        /// </summary>
        private readonly System.Timers.Timer _repeatCheckTimer = new System.Timers.Timer(REPEAT_CHECK_TIMER_INTERVAL.TotalMilliseconds);
        /// <summary>
        /// Lets only one CheckLicensesForSystems batch gather results and show dialogs at a time.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1);

        private bool IsUserLoggedIn => this._loginManager.CurrentUser != null;
        /// <summary>
        /// Holds the source of the batch now running, or null when none is running. OnUserLoggedIn
        /// and OnUserLoggedOff cancel it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = null;

        public LicenseCheckerService(
            ISecurityManager securityManager,
            IMessenger messenger,
            ICustomUiComponent customUiComponent,
            ILoginManager loginManager,
            IDispatcher dispatcher,
            IWorkspaceManager workspaceManager,
            IGlobalWindowManager globalWindowManager) : base(securityManager, messenger)
        {
            this._customUiComponent = customUiComponent;
            this._loginManager = loginManager;
            this._dispatcher = dispatcher;
            this._globalWindowManager = globalWindowManager;
            this._workspaceManager = workspaceManager;

            this._repeatCheckTimer.Elapsed += this.HourlyTimer_Elapsed;
            // With AutoReset off, a slow recheck cannot overlap the next tick. The next hour is
            // counted from when RecheckLicenses finishes.
            this._repeatCheckTimer.AutoReset = false;
        }

        protected override void OnUserLoggedIn(UserLoginMessage msg)
        {
            base.OnUserLoggedIn(msg);

            // Cancels any batch left from the previous session, so its remaining dialogs are not
            // shown after the new login.
            this._cancellationTokenSource?.Cancel();

            this._repeatCheckTimer.Start();
        }

        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);

            // The timer is stopped first so no new recheck begins. The running batch is then
            // cancelled.
            this._repeatCheckTimer.Stop();
            this._cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Does nothing unless at least one site is connected. Only messages carrying a
        /// ConnectedSystem are checked, and they are checked together as one batch.
        /// </summary>
        protected override async Task SystemConnectionsChanged(IList<SystemConnectionChangedMessage> msgs)
        {
            if (this.Repository.ConnectionStore.GetConnectedSites().Any())
            {
                var connectedSystems = new List<SystemModel>();
                foreach (var msg in msgs)
                {
                    if (msg.ConnectedSystem != null)
                    {
                        connectedSystems.Add(msg.ConnectedSystem);
                    }
                }

                if (connectedSystems.Any())
                {
                    await this.CheckLicensesForSystems(connectedSystems);
                }
            }
        }

        private void HourlyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // If nobody is logged in at the tick, RecheckLicenses is not called, so the timer
            // stays stopped until the next login starts it.
            if (this.IsUserLoggedIn)
            {
                // The recheck is started through RunAsync and is not awaited in this handler.
                this.RecheckLicenses().RunAsync();
            }
        }

        private async Task RecheckLicenses()
        {
            try
            {
                var systemsToRecheck = new List<SystemModel>();
                foreach (var system in this.Repository.ConnectionStore.GetConnectedSites())
                {
                    // For example, a system last checked 2 hours ago is skipped, while one with no
                    // recorded time has never finished a check and is added.
                    if (this._systemCheckTimes.TryGetValue(system.SystemId, out var systemCheckTime))
                    {
                        if (DateTimeOffset.UtcNow - systemCheckTime >= REPEAT_WARNING_TIMESPAN)
                        {
                            systemsToRecheck.Add(system);
                        }
                    }
                    else
                    {
                        systemsToRecheck.Add(system);
                    }
                }

                if (systemsToRecheck.Any())
                {
                    await this.CheckLicensesForSystems(systemsToRecheck);
                }
            }
            finally
            {
                // Restarting in finally keeps hourly rechecks going even if the check throws. The
                // timer is left stopped after a logoff.
                if (this.IsUserLoggedIn)
                {
                    this._repeatCheckTimer.Start();
                }
            }
        }

        private async Task CheckLicensesForSystems(IList<SystemModel> systems)
        {
            // Don't go any further if have no workspace preferences
            if (await this._workspaceManager.GetUserPreferences() == null)
            {
                return;
            }

            // A batch from a connection change and a timer batch that arrive together wait here
            // and run one after the other.
            await this._lock.WaitAsync();
            try
            {
                var cts = new CancellationTokenSource();
                // A new source is made for each batch and published, so login or logoff can cancel
                // this batch. The lock means only one batch's source is held at a time.
                this._cancellationTokenSource = cts;
                try
                {
                    var combinedCheckLicensesInfo = new CheckLicensesInfo();
                    foreach (var system in systems)
                    {
                        var systemCheckLicensesInfo = await this.CheckLicensesForSystem(system);

                        // Cancellation is tested after each system. Once it is requested, the
                        // batch returns without showing any dialog, and check times already
                        // recorded stay in place.
                        if (cts.IsCancellationRequested)
                        {
                            return;
                        }

                        if (systemCheckLicensesInfo != null)
                        {
                            combinedCheckLicensesInfo.Add(systemCheckLicensesInfo);
                        }
                    }

                    // The token is passed on so that a cancel during the dialogs stops the dialogs
                    // that remain.
                    await this.ProcessCheckLicensesInfo(combinedCheckLicensesInfo, cts.Token);
                }
                finally
                {
                    cts.Dispose();

                    // The field is cleared only while it still refers to this batch's source.
                    if (this._cancellationTokenSource == cts)
                    {
                        this._cancellationTokenSource = null;
                    }
                }
            }
            finally
            {
                this._lock.Release();
            }
        }

        private async Task<CheckLicensesInfo> CheckLicensesForSystem(SystemModel system)
        {
            CheckLicensesInfo checkLicensesInfo = null;
            try
            {
                // When all three dialog types are snoozed, the license query is skipped. The check
                // time is still recorded, so the timer leaves the system alone for a day.
                if (!this.AreAllWarningMessagesSnoozed(system.SystemId))
                {
                    checkLicensesInfo = await this.CheckLicenses(system);
                }

                this._systemCheckTimes.AddOrUpdate(system.SystemId, DateTimeOffset.UtcNow);
            }
            catch (Exception ex)
            {
                // On error the method returns null and records no check time, so the next hourly
                // tick tries this system again.
                Log.WarnException("Error checking licenses", ex);
            }
            return checkLicensesInfo;
        }

        private async Task ProcessCheckLicensesInfo(CheckLicensesInfo checkLicensesInfo, CancellationToken cancelToken)
        {
            // Don't display license dialogs in shared display mode
            if (this._globalWindowManager.IsSharedDisplayMode)
            {
                return;
            }

            try
            {
                // Dialogs come in a fixed order: Sup first, then dismissible and non-dismissible
                // Feature dialogs, then the same two for EvalFeature. Each dialog is awaited
                // before the next, and cancellation is tested after each one.
                if (checkLicensesInfo.SupLicenses.Any())
                {
                    // Sup warnings can be snoozed but never dismissed.
                    await this.ShowWarningDialog(checkLicensesInfo.SupLicenses, ExpirationWarningDialogType.Sup, false, true);
                    cancelToken.ThrowIfCancellationRequested();
                }

                if (checkLicensesInfo.FeatureLicenses.Any())
                {
                    // Show "dismissible" feature expiring warnings
                    var dismissibleLicenses = checkLicensesInfo.FeatureLicenses.Where(l => l.IsDismissible).ToList();
                    if (dismissibleLicenses.Any())
                    {
                        await this.ShowWarningDialog(dismissibleLicenses, ExpirationWarningDialogType.Feature, true, true);
                        cancelToken.ThrowIfCancellationRequested();
                    }

                    // Show "non-dismissible" feature expiring warnings
                    var nonDismissibleLicenses = checkLicensesInfo.FeatureLicenses.Where(l => !l.IsDismissible).ToList();
                    if (nonDismissibleLicenses.Any())
                    {
                        await this.ShowWarningDialog(nonDismissibleLicenses, ExpirationWarningDialogType.Feature, false, true);
                        cancelToken.ThrowIfCancellationRequested();
                    }
                }

                if (checkLicensesInfo.EvalLicenses.Any())
                {
                    // Show "dismissible" eval feature expiring warnings
                    var dismissibleEvalLicenses = checkLicensesInfo.EvalLicenses.Where(l => l.IsDismissible).ToList();
                    if (dismissibleEvalLicenses.Any())
                    {
                        await this.ShowWarningDialog(dismissibleEvalLicenses, ExpirationWarningDialogType.EvalFeature, true, true);
                        cancelToken.ThrowIfCancellationRequested();
                    }

                    // Show "non-dismissible" eval feature expiring warnings
                    var nonDismissibleEvalLicenses = checkLicensesInfo.EvalLicenses.Where(l => !l.IsDismissible).ToList();
                    if (nonDismissibleEvalLicenses.Any())
                    {
                        await this.ShowWarningDialog(nonDismissibleEvalLicenses, ExpirationWarningDialogType.EvalFeature, false, true);
                        cancelToken.ThrowIfCancellationRequested();
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private async Task ShowWarningDialog(IList<LicenseExpirationModel> licenses, ExpirationWarningDialogType dialogType, bool allowDismissing, bool allowSnoozing = false)
        {
            // The UseMultipleSites setting decides whether system names appear, and it is also
            // passed as msaMode when snoozes are saved.
            var showSystemNames = this._loginManager.ConfigurationModel.UseMultipleSites;
            await this._dispatcher.Dispatch(async () =>
            {
                // The result is taken as whether the user chose to snooze.
                var snoozed = this._customUiComponent.ShowExpirationWarningDialog(licenses, showSystemNames, dialogType, allowDismissing, allowSnoozing);

                if (allowDismissing)
                {
                    // Dismissals are saved only for dialogs that allow dismissing.
                    await this.HandleDismissedWarnings(licenses);
                }

                if (allowSnoozing && snoozed)
                {
                    await this.HandleSnoozedWarnings(licenses, dialogType, showSystemNames);
                }
            });
        }

        /// <summary>
        /// For each license flagged both IsDismissible and Dismissed, disables its per-feature key.
        /// A failure is logged, and the loop moves on to the next license.
        /// </summary>
        private async Task HandleDismissedWarnings(IList<LicenseExpirationModel> licenses)
        {
            foreach (var expiringLicense in licenses)
            {
                if (expiringLicense.IsDismissible && expiringLicense.Dismissed)
                {
                    var warningKey = this.GetFeatureWarningKey(expiringLicense);
                    try
                    {
                        await this._workspaceManager.DisableWarningMessage(warningKey);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Failed to disable warning message [{warningKey}]:", ex);
                    }
                }
            }
        }

        private async Task HandleSnoozedWarnings(IList<LicenseExpirationModel> licenses, ExpirationWarningDialogType dialogType, bool msaMode)
        {
            // In multi-site mode each distinct system id is snoozed once. Otherwise the loop stops
            // after the first success. For licenses from A, A and B, multi-site snoozes A and B,
            // but single-site snoozes only A. A failed snooze does not add the id, so a later
            // license from the same system tries again.
            var snoozedSystems = new List<string>();
            foreach (var expiringLicense in licenses)
            {
                if (!snoozedSystems.Contains(expiringLicense.SystemId))
                {
                    var warningKey = this.GetSnoozedWarningKey(expiringLicense.SystemId, dialogType);
                    try
                    {
                        await this._workspaceManager.SnoozeWarningMessage(warningKey, DateTime.UtcNow.AddDays(SNOOZE_LICENSE_WARNINGS_DAYS));
                        snoozedSystems.Add(expiringLicense.SystemId);
                        if (!msaMode)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Failed to snooze warning message [{warningKey}]:", ex);
                    }
                }
            }
        }

        private async Task<CheckLicensesInfo> CheckLicenses(SystemModel system)
        {
            var checkLicensesInfo = new CheckLicensesInfo();
            // If GetSystem returns null, the method returns an empty result.
            var serSystem = this.Repository.GetSystem(system);
            if (serSystem != null)
            {
                var serLicense = await serSystem.GetLicenseAsync();
                var supLicense = serLicense?.LicenseSup;
                // Expiration is judged by the system's configured time. The local UTC time is used
                // when neither config source gives one.
                var serverTime = await this.GetServerTime(serSystem) ?? DateTime.UtcNow;

                // Check SUP license
                if (supLicense != null && !this.AreWarningMessagesSnoozed(serSystem.ID, ExpirationWarningDialogType.Sup) &&
                    (serLicense.Features?.Any(feature => feature.IsSupFeature()) ?? false) && this.IsExpiringSoon(supLicense.Expiration, serverTime))
                {
                    var supExpiringSoonLicense = new LicenseExpirationModel(SupLicenseDescription, SupLicenseDescription,
                        system.Name, supLicense.Expiration!.Value, systemId: serSystem.ID);
                    checkLicensesInfo.SupLicenses.Add(supExpiringSoonLicense);
                }

                // Check Feature licenses
                if (serLicense?.Features.Count > 0)
                {
                    // The snooze states are read once per system rather than once per feature.
                    var featureWarningsSnoozed = this.AreWarningMessagesSnoozed(serSystem.ID, ExpirationWarningDialogType.Feature);
                    var evalFeatureWarningsSnoozed = this.AreWarningMessagesSnoozed(serSystem.ID, ExpirationWarningDialogType.EvalFeature);

                    foreach (var feature in serLicense.Features)
                    {
                        // && binds before ||. So non-eval features are skipped under a Feature
                        // snooze, eval features under an EvalFeature snooze, and pending or Sup
                        // features always, since Sup is handled above.
                        if (featureWarningsSnoozed && !feature.IsEvalFeature() ||
                            evalFeatureWarningsSnoozed && feature.IsEvalFeature() ||
                            feature.Pending || feature.IsSupFeature())
                        {
                            continue;
                        }

                        // Skip unused licenses, except LPR ones
                        if (feature.Used <= 0 && !feature.Name.StartsWith(FeatureName.LPR.GetEnumMemberValue()))
                        {
                            continue;
                        }

                        // Suppress the LPR_VPH warning when a NUMBER_LP license is present
                        if (feature.Name == FeatureName.LPR_VPH.GetEnumMemberValue() &&
                            serLicense.Features.Any(feature => feature.Name == FeatureName.NUMBER_LP.GetEnumMemberValue()))
                        {
                            continue;
                        }

                        if (this.IsExpiringSoon(feature.Expiration, serverTime))
                        {
                            var expiringLicenseModel = new LicenseExpirationModel(feature.Name, feature.GetFeatureDescription(),
                                system.Name, feature.Expiration!.Value, systemId: serSystem.ID, featureId: feature.Id);
                            // A feature is dismissible only once the server time is past its
                            // expiration. One 5 days overdue can be dismissed, while one due in 5
                            // days keeps warning.
                            expiringLicenseModel.IsDismissible = this.IsExpired(feature.Expiration, serverTime);

                            var notifyUser = true;
                            if (expiringLicenseModel.IsDismissible)
                            {
                                var warningKey = this.GetFeatureWarningKey(expiringLicenseModel);
                                // A dismissed expired feature is left out. This is the same key
                                // that HandleDismissedWarnings disables.
                                if (this._workspaceManager.IsWarningMessageDisabled(warningKey))
                                {
                                    notifyUser = false;
                                }
                            }

                            if (notifyUser)
                            {
                                // Eval features go to the EvalFeature dialog. All other features
                                // go to the Feature dialog.
                                if (feature.IsEvalFeature())
                                {
                                    checkLicensesInfo.EvalLicenses.Add(expiringLicenseModel);
                                }
                                else
                                {
                                    checkLicensesInfo.FeatureLicenses.Add(expiringLicenseModel);
                                }
                            }
                        }
                    }
                }
            }

            return checkLicensesInfo;
        }

        #region ILicenseCheckerService

        /// <summary>
        /// A null or empty id is checked under the Local key.
        /// </summary>
        public bool AreWarningMessagesSnoozed(string systemId, ExpirationWarningDialogType dialogType)
        {
            var sysId = systemId.IsNullOrEmpty() ? LOCAL_SYSTEM_ID : systemId;
            var warningKey = this.GetSnoozedWarningKey(sysId, dialogType);
            return this._workspaceManager.IsWarningMessageSnoozed(warningKey);
        }

        /// <summary>
        /// Returns true only when the Sup, Feature and EvalFeature snoozes are all active, and
        /// stops at the first one that is not.
        /// </summary>
        public bool AreAllWarningMessagesSnoozed(string systemId)
        {
            return this.AreWarningMessagesSnoozed(systemId, ExpirationWarningDialogType.Sup) &&
                   this.AreWarningMessagesSnoozed(systemId, ExpirationWarningDialogType.Feature) &&
                   this.AreWarningMessagesSnoozed(systemId, ExpirationWarningDialogType.EvalFeature);
        }

        #endregion

        private string GetSnoozedWarningKey(string systemId, ExpirationWarningDialogType dialogType)
        {
            var sysId = systemId.IsNullOrEmpty() ? LOCAL_SYSTEM_ID : systemId;

            // Any type other than Sup or Feature falls to the eval suffix. For example, id "S1"
            // with Feature gives "S1/SnoozeLicenseFeatureExpirationWarnings", and an empty id
            // gives "Local/" followed by the suffix.
            var warningType = dialogType switch
            {
                ExpirationWarningDialogType.Sup => SNOOZE_LICENSE_SUP_WARNINGS_KEY,
                ExpirationWarningDialogType.Feature => SNOOZE_LICENSE_FEATURE_WARNINGS_KEY,
                _ => SNOOZE_LICENSE_EVAL_WARNINGS_KEY,
            };
            return $"{sysId}/{warningType}";
        }

        private string GetFeatureWarningKey(LicenseExpirationModel item)
        {
            // The key holds the system and feature ids, so a dismissal covers one feature on one
            // system.
            return $"FeatureExpirationWarning:SystemID={item.SystemId},FeatureID={item.FeatureId}";
        }

        /// <summary>
        /// Uses the VX cluster config first, then the plain config, and returns null when neither
        /// exists.
        /// </summary>
        private async Task<DateTime?> GetServerTime(ISerSystem serSystem)
        {
            var configVxCluster = await serSystem.GetConfigVxClusterAsync();
            if (configVxCluster != null)
            {
                var configTime = await configVxCluster.GetConfigTimeAsync();
                return configTime.Time;
            }

            var config = await serSystem.GetConfigAsync();
            if (config != null)
            {
                var configTime = await config.GetConfigTimeAsync();
                return configTime.Time;
            }

            return null;
        }

        private bool IsExpiringSoon(DateTime? expiration, DateTime checkTime)
        {
            // A null expiration never warns. A negative difference means the license has already
            // expired, and it still warns.
            return expiration.HasValue && expiration.Value - checkTime <= EXPIRATION_WARNING_TIMESPAN;
        }

        private bool IsExpired(DateTime? expiration, DateTime checkTime)
        {
            // The license counts as expired only when the check time is strictly after the
            // expiration.
            return expiration.HasValue && checkTime > expiration.Value;
        }
    }
}
