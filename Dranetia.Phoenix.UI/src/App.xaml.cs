/*
 * Handles application startup and shutdown. Startup hooks process-wide exception logging, sets the
 * culture and settings, and claims a named global mutex so only one instance runs; a second
 * instance shows a notice and shuts down. The instance that owns the mutex migrates and loads
 * configuration, registers bootstrapper modules for its workstation mode, adjusts desktop
 * composition, and hands control to the global window manager. The `_firstInstance` flag set
 * during startup also decides which cleanup runs on exit: orchestrator stop and mutex release.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Modules;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ForegroundApp;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.MainWindow;
using Dranetia.Phoenix.UI.Modules;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tucson;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Login.WindowsPerformanceSettings.Options;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Unity;
using CommonServiceLocator;


namespace Dranetia.Phoenix.UI {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App {
        /// <summary>
        /// Desktop composition setting written only through ToggleDwm; startup may turn it off, and
        /// OnExit sets it back to true on every exit.
        /// </summary>
        private readonly DesktopCompositionOption _desktopCompositionOption = new DesktopCompositionOption();

        /// <summary>
        /// Named mutex used to detect other running instances; it is disposed in OnExit only when
        /// this process owns it.
        /// </summary>
        System.Threading.Mutex _mutex;
        /// <summary>
        /// True only when WaitOne acquired the mutex; every failure path leaves it false, which
        /// skips the rest of startup and the exit cleanup.
        /// </summary>
        bool _firstInstance = false;

        /// <summary>
        /// Startup order matters: exception hooks first, then culture and settings, then the
        /// single-instance check, and only then base startup and the application itself.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.LoaderOptimizationAttribute(System.LoaderOptimization.MultiDomainHost)]
        protected override async void OnStartup(StartupEventArgs e) {
            // Attached before anything else so failures during culture, settings or the mutex
            // check are still logged; DetachEventHandlers removes both in OnExit.
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            PhoenixStrings.Culture = new CultureSelector().SetCulture();
            SerenityApplicationSettings.Initialize(true, true, Settings.Default.UseDeprecatedPtzClient);

            InitializeUiComponents();
            EnsureSingleInstance();
            // A second instance has already requested Shutdown in EnsureSingleInstance, so it
            // returns without calling base.OnStartup or loading anything.
            if (!_firstInstance) {
                return;
            }

            base.OnStartup(e);

            // Changed default frame rate from 60 fps to 30 fps.
            System.Windows.Media.Animation.Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(System.Windows.Media.Animation.Timeline), 
                new FrameworkPropertyMetadata { DefaultValue = 30 });

            // The log lines below run only after StartApplicationAsync's task completes.
            await RunApplication();

            Log.Info("Application Startup");
            // RenderCapability.Tier keeps the tier in the high word, so for example 0x00020000 >>
            // 16 gives tier 2.
            Log.Debug($"Render tier (0-2): {RenderCapability.Tier >> 16}.");
        }

        protected override void OnExit(ExitEventArgs e) {

            // Composition is restored first on every exit, whatever startup turned off.
            ToggleDwm(true);

            StopTucsonOrchestrator();

            Log.Info("Application Exit");
            base.OnExit(e);

            // Handlers are removed before Log.Stop, so neither tries to log after logging has
            // stopped.
            DetachEventHandlers();
            Log.Stop();

            // Only the owning thread may call ReleaseMutex, and it throws if the mutex is not
            // held; a second instance never acquired it.
            if (_firstInstance && _mutex != null) {
                _mutex.ReleaseMutex();
                _mutex.Dispose();
            }
        }

        /// <summary>
        /// Prepares configuration and services, then returns the window manager's startup task for
        /// OnStartup to await.
        /// </summary>
        private Task RunApplication() {
            CheckIfConfigurationFilesExistAndCopyIfNot();
            // If loading returns null, defaults are used, so configurationModel is never null
            // below.
            var configurationModel = ConfigurationFileHelper.LoadConfiguration(false) ?? new ConfigurationModel();
            ConfigurationUpgradeManager.UpgradeIfNeeded(new FileIO(), configurationModel);
            
            if (configurationModel.DisableWpfHardwareAcceleration) {
                // use software rendering only
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                Log.Info("Set ProcessRenderMode to SoftwareOnly");
            }

            // Common modules go first, then the module for the workstation mode, then services,
            // view models and devices.
            IBootstrapper bootstrapper = new Bootstrapper(new UnityContainer())
                .RegisterModule<TucsonModule>()
                .RegisterModule<CommonServicesModule>();
            
            if (configurationModel.WorkstationMode == WorkstationModeOption.SharedDisplay) {
                // Bootstrap Shared Display modules
                bootstrapper.RegisterModule<SharedDisplayModule>();
            } else {
                // Bootstrap Standard modules
                bootstrapper.RegisterModule<StandardModule>();
            }

            bootstrapper
                .RegisterModule<ServicesModule>()
                .RegisterModule<ViewModelModule>()
                .RegisterModule<DeviceModule>();
            
            // Runs after module registration because it resolves the monitor repository through
            // the service locator.
            MakeDwmAdjustments();
            
            var hiddenMainWindow = new HiddenMainWindow();
            hiddenMainWindow.Show();

            // Log in to Tucson.
            var loginManager = ServiceLocator.Current.GetInstance<ILoginManager>();
            // Login and window management both read the same configuration instance, loaded once
            // above.
            loginManager.ConfigurationModel = configurationModel;

            var globalWindowManager = ServiceLocator.Current.GetInstance<IGlobalWindowManager>();
            globalWindowManager.WorkstationName = configurationModel.WorkstationName;

            // In shared display mode the dispatcher crash handler is unhooked, so
            // App_DispatcherUnhandledException no longer logs, shows its dialog or shuts the app
            // down.
            if (configurationModel != null && configurationModel.WorkstationMode == WorkstationModeOption.SharedDisplay) {
                globalWindowManager.IsSharedDisplayMode = true;
                ConfigurationFileHelper.MigrateSharedDisplayNumberIfNeeded(configurationModel);
                this.DispatcherUnhandledException -= App_DispatcherUnhandledException;
            }

            var foregroundAppProcessService = CommonViewModelLocator.Resolve<IForegroundAppService>();
            // The null-conditional skips this when the service cannot be resolved.
            foregroundAppProcessService?.AddAppActiveProcessNames(new List<string>() {"PluginProcess", "PluginProcess64"});
            return globalWindowManager.StartApplicationAsync();
        }

        /// <summary>
        /// Initializes WPF UI components
        /// </summary>
        private void InitializeUiComponents() {
            // Wire up GalaSoft MVVM Light dispatcher
            GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();

            // Initialize UIContext
            UIContext.Init(null);

            // Initialize Tucson Disaptcher timing
            DispatcherWrapper.TimingEnabled = Settings.Default.EnabledDispatcherTiming;
            // Wraps this application's Dispatcher so cursor changes are marshalled to the UI
            // thread.
            CursorHelper.Dispatcher = new ApplicationDispatcher(Dispatcher);
        }

        private void EnsureSingleInstance() {
            try {
                // The Global\ prefix puts the name in the machine-wide namespace, so instances in
                // different sessions see the same mutex; the name is built from the executing
                // assembly's name.
                var uniqueApplicationAssemblyName = $"Global\\{Assembly.GetExecutingAssembly().GetName().Name}.SingleInstance";
                _mutex = new System.Threading.Mutex(false, uniqueApplicationAssemblyName, out var createdNewMutex);
                Log.DebugFormat1("Did we create a new mutex? {0}.", createdNewMutex ? "Yes" : "No");
                // A timeout of 0 tests ownership without blocking; ownership, not createdNewMutex,
                // decides whether this is the first instance.
                _firstInstance = _mutex.WaitOne(0, false);
            } catch (UnauthorizedAccessException accessException) {
                // An access failure when opening the mutex is treated as another instance holding
                // it.
                Log.DebugException(accessException);
                _firstInstance = false;
            } catch (Exception ex) {
                Log.WarnException("Error creating new mutex.  Continuing.", ex);
                _firstInstance = false;
            }
            
            // The duplicate-instance notice is modal and shown before Shutdown, so the user sees
            // it before the process ends.
            if (!_firstInstance) {
                var viewModel = new ConfirmationDialogViewModel(PhoenixStrings.VideoExpertTitle,
                    PhoenixStrings.AppAlreadyRunningDialogMessage,
                    new DialogButtonDefaultCancel(PhoenixStrings.OkButton, null, null));

                var confirmationDialog = new ConfirmationDialog(viewModel) {
                    Topmost = true,
                    ShownBy = ModalDialogShownByType.AppStartup
                };
                confirmationDialog.ShowDialog();
                Current.Shutdown();
            }
        }

        private void DetachEventHandlers() {
            AppDomain.CurrentDomain.UnhandledException -= OnAppDomainUnhandledException;
            TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
        }

        private void ToggleDwm(bool enabled) {
            _desktopCompositionOption.CurrentValue = enabled;
        }

        /// <summary>
        /// Guarded by _firstInstance so a second instance never resolves or stops the orchestrator.
        /// </summary>
        private void StopTucsonOrchestrator() {
            // The hidden window's event handler will handle disposal for this instance.
            if (_firstInstance) {
                var orchestrator = ServiceLocator.Current.GetInstance<IOrchestrator>();
                if (orchestrator.IsStarted) {
                    orchestrator.Stop();
                }
            }
        }

        /// <summary>
        /// Each of the three files is migrated independently; a file that is missing in both places
        /// is simply skipped.
        /// </summary>
        private void CheckIfConfigurationFilesExistAndCopyIfNot()
        {
            CheckIfConfigurationFileExistsAndCopyIfNot("Configuration.xml");
            CheckIfConfigurationFileExistsAndCopyIfNot(MonitorConfigRepository.MonitorConfigFileName);
            CheckIfConfigurationFileExistsAndCopyIfNot("WorkstationData.xml");
        }

        /// <summary>
        /// Copies a file from the old Windows app data folder only when the current copy is missing
        /// and the old one exists, creating the target folder if needed. For example, if
        /// Configuration.xml is absent under CommonAppDataFolder but present under
        /// WindowsOldAppDataFolder, it is copied across; an existing current file is never
        /// overwritten.
        /// </summary>
        private void CheckIfConfigurationFileExistsAndCopyIfNot(string configurationFileName)
        {
            string currentConfigurationFilePath = CommonDirectories.CommonAppDataFolder.IncludeTrailingBackslash() + configurationFileName;
            if (!System.IO.File.Exists(currentConfigurationFilePath))
            {
                string oldConfigurationFilePath = CommonDirectories.WindowsOldAppDataFolder.IncludeTrailingBackslash() + configurationFileName;
                if (System.IO.File.Exists(oldConfigurationFilePath))
                {
                    if (!System.IO.Directory.Exists(CommonDirectories.CommonAppDataFolder))
                    {
                        System.IO.Directory.CreateDirectory(CommonDirectories.CommonAppDataFolder);
                    }
                    System.IO.File.Copy(oldConfigurationFilePath, currentConfigurationFilePath);
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// Last-chance handler for UI-thread exceptions. It marks the exception handled, logs it,
        /// signals shutdown to the login manager, saves the workspace in the background, shows an
        /// exit notice and always ends in Shutdown.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender,
                DispatcherUnhandledExceptionEventArgs args) {
            args.Handled = true;
            Log.Warn("Something awful happened. Abandon ship!");
            // Unsubscribing first stops an exception raised during this shutdown path from
            // re-entering the handler.
            this.DispatcherUnhandledException -= App_DispatcherUnhandledException;

            if (args.Exception != null) {
                Log.WarnException(args.Exception);
            } else {
                Log.Warn("Unknown exception occurred.");
            }

            try {
                CommonViewModelLocator.Resolve<ILoginManager>().ApplicationShuttingDown();
                // The workspace save is started and not awaited; its failures are logged inside
                // the task instead of reaching this handler.
                Task.Run(async () => {
                    try {
                        await CommonViewModelLocator.Resolve<IWorkspaceManager>().SaveCurrentWorkspaceAsync();
                    } catch (Exception ex) {
                        Log.Warn("Couldn't save the workspace.");
                        Log.WarnException(ex);
                    }
                }).RunAsync();

                // The notice is shown on this application's dispatcher. The modal dialog service
                // is preferred, with a plain ShowDialog when that service cannot be resolved.
                DispatcherWrapper.Invoke(() => {
                    var model = new ConfirmationDialogViewModel(PhoenixStrings.AppExitingUnexpectedlyDialogTitle,
                        PhoenixStrings.AppExitingUnexpectedlyDialogMessage,
                        new DialogButtonDefault(PhoenixStrings.OkButton, null, null));

                    var confirmationDialog = new ConfirmationDialog(model) {Topmost = true};
                    var modalDialogService = CommonViewModelLocator.TryResolve<IModalDialogService>();
                    if (modalDialogService != null) {
                        modalDialogService.ShowModalDialog(confirmationDialog);
                    } else {
                        confirmationDialog.ShowDialog();
                    }
                }, this.Dispatcher);

            } catch (Exception ex) {
                Log.WarnException(ex);
            } finally {
                // In finally so the app shuts down even if logging, the save or the dialog throws.
                Current.Shutdown();
            }
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
            // Only logged; the exception is not marked observed here.
            Log.WarnException(e.Exception);
        }

        private void OnAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e) {
            // ExceptionObject is typed object and may not be an Exception, hence the type test and
            // the generic message.
            if (e.ExceptionObject is Exception ex) {
                Log.WarnException(ex);
            } else {
                Log.Warn("Unknown exception occurred.");
            }
        }

        /// <summary>
        /// Determines if desktop composition should be turned off or on during app launch.
        /// </summary>
        private void MakeDwmAdjustments() {
            // Disable DWM unless direct connections exist, which indicates low-power workstation.
            // ReSharper disable once PossibleMultipleEnumeration
            var handleDwm = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMonitorConfigRepository>().MonitorConfigCollection.Count(c => c.ConnectionOption == ConnectionOption.Direct) == 0;
            // handleDwm is true when no configured monitor uses a Direct connection. For example,
            // two monitors with no Direct entry give a count of 0, so composition stays enabled;
            // one Direct monitor gives a count of 1, so composition is turned off.
            Log.DebugFormat1("HandleDwm [enabled: {0}]", handleDwm);
        
            // The value is passed straight through as the enabled state of desktop composition.
            ToggleDwm(handleDwm);
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from non-DEBUG builds. The setting
        /// check below adds a second condition inside DEBUG.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void RegisterSharedDisplayUniqueModules(IBootstrapper bootstrapper)
        {
            // Only include if setting is enabled and we're in DEBUG mode.
            if (Settings.Default.EnableComponentsTestWindow) {
                bootstrapper.RegisterModule<SharedDisplayUniqueModules>();
            }
        }

        #endregion
    }
}
