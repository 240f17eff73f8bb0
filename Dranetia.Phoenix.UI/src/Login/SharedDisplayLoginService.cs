/*
 * Logs a shared display into its configured system without user input and, after each failed
 * attempt, shows an error dialog and tries again 30 seconds later, until a login succeeds or the
 * dialog is closed. AttemptLogin and the retry timer both lead to AttemptLoginAndHandleResult. On
 * success it disposes the timer, closes the dialog and reports success on the dispatcher. On
 * failure it rearms the timer and shows or swaps the dialog. A logoff started by the user, tracked
 * through messenger messages, makes AttemptLogin do nothing until a login message or
 * ResetDidUserInitiateLogoff clears it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Alerts;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Login.Messages;
using Dranetia.Phoenix.UI.Login.Types;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Exceptions;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Login
{
    public class SharedDisplayLoginService : ISharedDisplayLoginService
    {
        private readonly IUserLoginService _userLoginService;

        private readonly ILoginManager _loginManager;

        private readonly ICustomUiComponent _customUiComponent;

        private readonly IDispatcher _dispatcher;

        /// <summary>
        /// Delay between a failed attempt and the next retry; it is written into the timer's
        /// interval on every failure.
        /// </summary>
        private static TimeSpan RETRY_TIMESPAN = TimeSpan.FromSeconds(30);

        /// <summary>
        /// While true, AttemptLogin returns without trying; the retry timer path does not check
        /// this flag.
        /// </summary>
        private bool _didUserInitiateLogoff;

        /// <summary>
        /// The failure dialog now on screen, of either dialog type, or null when none is shown.
        /// </summary>
        private ConfirmationDialog _window;

        /// <summary>
        /// Retry timer on the factory's UI scheduler: started on each failure, stopped when it
        /// elapses or the dialog closes, and disposed on success.
        /// </summary>
        private readonly KeyedTimer _timer;

        public SharedDisplayLoginService(
            IUserLoginService userLoginService,
            ILoginManager loginManager,
            ICustomUiComponent customUiComponent,
            IDispatcher dispatcher,
            ISchedulerFactory schedulerFactory,
            IMessenger messenger)
        {
            _userLoginService = userLoginService;
            _loginManager = loginManager;
            _customUiComponent = customUiComponent;
            _dispatcher = dispatcher;
            _timer = new KeyedTimer(this, schedulerFactory.GetUIScheduler());

            // The two registrations keep _didUserInitiateLogoff in step with logins and logoffs
            // announced elsewhere.
            messenger.Register<UserLoginMessage>(this, (m) => { _didUserInitiateLogoff = false;  });
            messenger.Register<UserLogoffMessage>(this,(m) => { _didUserInitiateLogoff = true; });
        }

        public async Task AttemptLogin()
        {
            // Shared-mode settings win over the current site; RetryTimer_Elapsed picks the
            // configuration the same way.
            var sharedConfig = _loginManager.ConfigurationModel.SharedModeSystemConfig ?? _loginManager.ConfigurationModel.CurrentSite;
            // Without a configuration, we don't know the system to log in to.
            if (sharedConfig != null)
            {
                var system = _loginManager.GetCurrentSystemModel();

                if (_didUserInitiateLogoff)
                {
                    return;
                }
                await AttemptLoginAndHandleResult(system, sharedConfig);
            }
        }

        private async Task AttemptLoginAndHandleResult(SystemModel system, SystemConfigurationModel systemConfig)
        {
            var result = await _userLoginService.AttemptLogin(system);
            // The configuration is attached before branching, so both the success path and the
            // failure path see it.
            result.SystemConfiguration = systemConfig;

            if (result.Success)
            {
                await HandleSuccessfulLogin(result);
            }
            else
            {
                HandleUnsuccessfulLogin(result); 
            }
        }

        private async Task HandleSuccessfulLogin(LoginAttemptResult result)
        {
            // Stop the retry timer, we don't need it anymore
            _timer?.Dispose();

            // InvokeAsync yields a task wrapping the lambda's task: the outer await waits for the
            // dispatch, the inner await for LoginToServerSucceeded. Closing the dialog raises
            // Closed, so ErrorDialogClosed clears _window.
            await await _dispatcher.InvokeAsync(async () => {
                    _window?.Close();
                    await _userLoginService.LoginToServerSucceeded(result);
                });

        }

        public void ResetDidUserInitiateLogoff()
        {
            _didUserInitiateLogoff = false;
        }

        private void HandleUnsuccessfulLogin(LoginAttemptResult result)
        {
            // A missing exception or one of another type gives a null error, so passwordExpired is
            // false and the generic failure dialog is used.
            var serenityError = (result.Exception as SerenityException)?.SerenityError;
            var passwordExpired = serenityError?.Code == SerenityCode.SerenityPasswordExpired;

            // start a retry login timer in case the error condition gets resolved.
            _timer.Interval = RETRY_TIMESPAN;
            // Any earlier subscription is removed first, so each failure leaves one subscription and
            // a retry never stacks duplicate handlers.
            _timer.Elapsed -= RetryTimer_Elapsed;
            _timer.Elapsed += RetryTimer_Elapsed;
            _timer.Start();

            // All dialog work runs through the dispatcher, while the timer is already running.
            _dispatcher.Dispatch(() =>
            {
                // if the existing window isn't the right type, close it and create the right one.
                if (_window == null ||
                    (passwordExpired && _window is SharedDisplayLoginFailureDialog) ||
                    (!passwordExpired && _window is SharedDisplayPasswordExpiredDialog))
                {
                    try
                    {
                        if (_window != null)
                        {
                            Log.Warn($"{_window.Title} is wrong type, relaunching.");
                            // Unhooking before Close keeps ErrorDialogClosed from stopping the
                            // retry timer that was just started and from clearing _window during
                            // the swap.
                            _window.Closed -= ErrorDialogClosed;
                            _window.Close();
                        }
                        if (passwordExpired)
                        {
                            var dlg = _customUiComponent.ShowWindow<SharedDisplayPasswordExpiredDialog>();
                            _window = dlg;
                            // The password-expired dialog gets the failed system and its error
                            // through its view model.
                            var viewModel = dlg.DataContext as SharedDisplayPasswordExpiredDialogViewModel;
                            viewModel.System = result.SerSystem;
                            viewModel.SerenityError = serenityError;
                        }
                        else
                        {
                            _window = _customUiComponent.ShowWindow<SharedDisplayLoginFailureDialog>();
                        }
                        _window.Closed += ErrorDialogClosed;
                    }
                    catch (Exception e)
                    {
                        Log.WarnException(e);
                        // Clearing _window means the next failure tries to create a fresh dialog.
                        _window = null;
                    }
                }
                else if (_window != null)
                {
                    try
                    {
                        // The right dialog is already open, so it is shown again instead of being
                        // rebuilt; two generic failures in a row reuse one failure dialog.
                        _window.Show();
                    }
                    catch (Exception e)
                    {
                        Log.Error("There was an error showing the dialog window", e);
                    }
                }
            });
        }

        /// <summary>
        /// Closing the dialog ends the retries; no further attempt happens until AttemptLogin is
        /// called again.
        /// </summary>
        public void ErrorDialogClosed(object sender, EventArgs e)
        {
            _timer?.Stop();
            _window.Closed -= ErrorDialogClosed;
            _window = null;
        }

        private void RetryTimer_Elapsed(object sender, EventArgs e)
        {
            _timer?.Stop();
            // The handler is attached again by the next failure, so it never builds up.
            _timer.Elapsed -= RetryTimer_Elapsed;
            var sharedConfig = _loginManager.ConfigurationModel.SharedModeSystemConfig ?? _loginManager.ConfigurationModel.CurrentSite;
            if (sharedConfig != null)
            {
                var system = sharedConfig.ToSystemModel();
                // Retries use the shared-mode credentials from configuration rather than
                // GetCurrentSystemModel.
                system.Password = _loginManager.ConfigurationModel.SharedModePassword;
                system.Username = _loginManager.ConfigurationModel.SharedModeUsername;
                system.UseSingleSignOn = _loginManager.ConfigurationModel.SharedModeUseSSO;
                // Started without awaiting, so the timer handler returns at once while the attempt
                // and its result handling go on.
                AttemptLoginAndHandleResult(system, sharedConfig).RunAsync();
            }
        }
    }
}
