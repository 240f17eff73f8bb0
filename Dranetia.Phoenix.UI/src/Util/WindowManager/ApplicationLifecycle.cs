using Communication.Services;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Communication.Client;
using Dranetia.Phoenix.UI.Dialogs;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util.Shutdown;
using System;
using Dranetia.Phoenix.UI.Startup;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Unity;

namespace Dranetia.Phoenix.UI.Util.WindowManager
{
    /// <summary>
    /// The lifecycle shared by normal and shared display workstations: startup, the exit prompt,
    /// the checks before a logoff or exit and the final shutdown.
    /// </summary>
    public abstract class ApplicationLifecycle : IApplicationLifecycle
    {
        protected readonly ITucsonManager _tucsonManager;
        protected readonly IShutdownManager _shutdownManager;
        protected readonly ExportManager _exportManager;
        protected readonly WindowManagerStateInfo _stateInfo;
        protected readonly IConfirmationDialogComponent _shutdownConfirmationDialogComponent;
        protected readonly Lazy<IWorkspaceManager> _workspaceManager;
        protected readonly IUnityContainer _container;

        protected ApplicationLifecycle(ILoginManager loginManager,
            ITucsonManager tucsonManager,
            IShutdownManager shutdownManager,
            ExportManager exportManager,
            WindowManagerStateInfo stateInfo,
            IWindowComponent windowComponent,
            IConfirmationDialogComponent shutdownConfirmationDialogComponent,
            Lazy<IWorkspaceManager> workspaceManager,
            IUnityContainer container,
            IServiceClientFactory<IMaintenanceService> maintenanceService,
            Lazy<IGlobalWindowManager> globalWindowManagerProvider,
            IMessenger messenger,
            IModalDialogService modalDialogService)
        {
            _tucsonManager = tucsonManager;
            _shutdownManager = shutdownManager;
            _exportManager = exportManager;
            _stateInfo = stateInfo;
            _shutdownConfirmationDialogComponent = shutdownConfirmationDialogComponent;
            _workspaceManager = workspaceManager;
            _container = container;
        }

        public void CancelAllDownloadingExports()
        {
            // Without a download manager this does nothing.
            _exportManager.ExportDownloadManager?.CancelAllDownloadingExports();
        }

        public void ShutDownExportPlayer()
        {
            _exportManager.ExportStreamingManager?.ShutDownExportPlayer();
        }

        /// <summary>
        /// Not ready while an export is still downloading: leaving would cancel it.
        /// </summary>
        public Tuple<bool, string> IsReadyToLogOffOrExitApplication()
        {
            var downloads = _exportManager.ExportDownloadManager?.DownloadExportList;
            // A download blocks leaving only once it has started. The snapshot is taken before the
            // check, and no download manager counts as ready.
            if (downloads != null && downloads.ToList().Any(e => e.DownloadStarted))
            {
                return Tuple.Create(false, PhoenixStrings.CancelDownloadingExportConfirmationMessage);
            }
            return Tuple.Create(true, (string)null);
        }

        public void PromptToExitApplication(Window ownerWindow = null)
        {
            string content = PhoenixStrings.ExitPromptLabel;
            Tuple<bool, string> isReady = IsReadyToLogOffOrExitApplication();
            if (!isReady.Item1)
            {
                // The dialog is shown in both cases. Readiness only changes its text: the download
                // warning, a blank line, then the exit prompt.
                content = isReady.Item2 + Environment.NewLine + Environment.NewLine + content;
            }
            var viewModel = new ShutdownConfirmationDialogViewModel(_shutdownManager, _exportManager, _workspaceManager.Value, content);
            _shutdownConfirmationDialogComponent.ShowShutdownConfirmationDialog(viewModel, null, ownerWindow);
        }

        public void ShutdownApplication()
        {
            Log.Info("Shutting down the application.");
            // AppExiting is set before anything is stopped, so it is already true while the export
            // player, the video engine and the application shut down.
            _stateInfo.AppExiting = true;
            ShutDownExportPlayer();
            _tucsonManager.Stop();
            // When no WPF application is running, Application.Current is null and the shutdown
            // call is skipped.
            Application.Current?.Shutdown();
        }

        /// <summary>
        /// The splash screen shows the stages while the video engine and the input devices start.
        /// </summary>
        public virtual async Task Startup()
        {
            // Cleared at start so a flag left set by an earlier shutdown does not carry over into
            // this run.
            _stateInfo.AppExiting = false;
            var splashScreenViewModel = _container.Resolve<SplashScreenViewModel>();
            var splashScreen = new Dranetia.Phoenix.UI.Startup.SplashScreen(splashScreenViewModel);
            splashScreen.Show();
            try
            {
                splashScreenViewModel.ChangeStage(StartupStages.LoadingApplication);
                // The splash view model is passed in so the start can report its own progress on
                // the splash screen.
                await _tucsonManager.Start(splashScreenViewModel);
                // The input devices (DeviceModule's) connect and start in navigation mode.
                _container.Resolve<Dranetia.Phoenix.UI.InputDevices.InputDeviceManager>().Initialize();
            }
            finally
            {
                // The splash screen closes whether startup finishes or throws; an exception still
                // reaches the caller after the close.
                splashScreen.Close();
            }
        }
    }
}
