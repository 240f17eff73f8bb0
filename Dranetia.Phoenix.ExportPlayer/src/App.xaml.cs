/*
 * Starts the application: it parses the command-line arguments into launch parameters, picks the
 * UI culture, and then either claims a machine-wide single-instance mutex (stand-alone mode) or
 * points the shared system settings at a configuration port (child window mode). It then builds
 * the dependency container's modules and hands control to the global window manager. If the
 * arguments cannot be parsed, the process shuts down with exit code -1 before any window appears.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Modules;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.ExportPlayer.Modules;
using Dranetia.Phoenix.ExportPlayer.Services.App;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers;
using Dranetia.Phoenix.ExportPlayer.Services.WindowManager;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Settings = Dranetia.Phoenix.ExportPlayer.Properties.Settings;
using SystemSettings = Dranetia.Phoenix.UI.Tucson.Properties.Settings;
using Unity;

namespace Dranetia.Phoenix.ExportPlayer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Holds the single-instance mutex for as long as the App object lives, so that a later
        /// launch sees it as taken.
        /// </summary>
        Mutex _mutex;

        /// <summary>
        /// Async void because it overrides a WPF event hook. Startup continues on the UI thread
        /// after RunApplication's task is awaited.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            var container = new UnityContainer();

            ILaunchParams launchParams;
            try
            {
                // The parsed parameters are registered in the container so that resolved services
                // can read them.
                launchParams = new LaunchParams(e.Args, new JsonClipFileParser(null));
                container.RegisterInstance(launchParams);
            }
            catch (Exception ex)
            {
                Log.Error("Error parsing command-line arguments: ", ex);
                Current.Shutdown(-1);
                return;
            }

            PhoenixStrings.Culture = new CultureSelector().SetCulture();

            // Stays true in child window mode, because a child window does not need the
            // single-instance check.
            var start = true;
            if (launchParams.StandAloneMode)
            {
                start = EnsureSingleInstance();
            }
            else
            {
                // In child window mode we still need to share cfg mgr with the host app.
                SystemSettings.Default.ShareCfgMgr = launchParams.ShareCfgMgr;
                // With a shared configuration manager, the host's port from the command line is
                // used. Without one, the user setting StreamingModeSysPort is used instead.
                if (launchParams.ShareCfgMgr)
                {
                    // Try to connect to host app using the specified port.
                    SystemSettings.Default.SysPort = launchParams.CfgMgrPort;
                }
                else
                {
                    // share cfg mgr wasn't initialized so we need to use the user setting 'streaming mode system port'.
                    SystemSettings.Default.SysPort = Settings.Default.StreamingModeSysPort;
                }
            }

            // Runs even when start is false. EnsureSingleInstance has already requested shutdown
            // in that case.
            base.OnStartup(e);

            if (start)
            {
                await RunApplication(container);
            }
        }

        /// <summary>
        /// Module registration order is CommonServicesModule, Primary, then Modules.Phoenix. The
        /// returned task completes when the window manager's StartApplicationAsync task does.
        /// </summary>
        Task RunApplication(UnityContainer container)
        {
            var bootstrap = new Bootstrapper(container);
            // FindResource throws if the application resources have no "ColorD3" entry.
            WndClassRegistration.WindowHostBackgroundColor = (System.Windows.Media.Color) FindResource("ColorD3");
            bootstrap.RegisterModule<CommonServicesModule>();

            bootstrap.RegisterModule<Primary>();
            bootstrap.RegisterModule<Modules.Phoenix>();
            // Set before the window manager starts, so cursor changes during start-up have a
            // dispatcher to use.
            CursorHelper.Dispatcher = new ApplicationDispatcher(Dispatcher);
            return container.Resolve<IGlobalWindowManager>().StartApplicationAsync();
        }


        /// <summary>
        /// Returns true only if this process could take the named mutex without waiting. Any other
        /// outcome shows an "already running" dialog and requests shutdown.
        /// </summary>
        bool EnsureSingleInstance()
        {
            var wasAbleToAcquireMutex = true;

            try
            {
                // The "Global\" prefix makes the name visible across all Windows sessions, so a
                // second user session also counts as another instance.
                string mutexName = string.Format("Global\\{0}.SingleInstance", Assembly.GetExecutingAssembly().GetName().Name);
                bool createdNew;
                _mutex = new Mutex(false, mutexName, out createdNew);
                Log.DebugFormat1("Did we create a new mutex? {0}.", createdNew ? "Yes" : "No");
                // A timeout of 0 tests ownership immediately rather than blocking until the other
                // instance exits.
                wasAbleToAcquireMutex = _mutex.WaitOne(0, false);
            }
            catch (UnauthorizedAccessException ua)
            {
                Log.DebugException(ua);
                wasAbleToAcquireMutex = false;
            }
            catch (Exception e)
            {
                Log.WarnException(e);
                wasAbleToAcquireMutex = false;
            }

            // Every failure path, including exceptions, is treated the same as finding another
            // running instance.
            if (!wasAbleToAcquireMutex)
            {
                var dlg = new ConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.ExportPlayerAppTitle,
                    PhoenixStrings.ExportPlayerAlreadyRunningDialogMessage,
                    new DialogButtonModel[] {new DialogButtonDefaultCancel(PhoenixStrings.OkButton)}))
                {
                    Topmost = true
                };
                dlg.ShownBy = ModalDialogShownByType.ChildWindow;
                dlg.ShowDialog();
                Current.Shutdown();
            }

            return wasAbleToAcquireMutex;
        }
    }
}
