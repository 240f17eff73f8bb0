/*
 * Hosts the installer's managed Burn bootstrapper application. Run picks a flow from the display
 * mode the engine was launched with. Each flow builds one shared Model and a MainWindow with its
 * view model, starts detection, then blocks in the WPF dispatcher loop until a view model or the
 * window shuts it down. Only the interactive flow shows the window; embedded and silent runs keep
 * it unshown. Silent installs first copy name=value command-line pairs into engine variables.
 * Every flow ends in Engine.Quit, with Model.FinalResult normally or with the exception's HRESULT
 * on a throw.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BravaVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;

namespace BravaVia
{
    public class BootstrapperApplication : Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication, IDisposable
    {
        #region Privare Members
        /// <summary>
        /// Captured in Run on the thread that runs it; view models post work to it with BeginInvoke
        /// and end the run with InvokeShutdown, which makes Dispatcher.Run return.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// IXMERIA Utility Task Name
        /// </summary>
        /// 
        public enum TaskName
        {
            SilentUninstall, // -uninstall parameter for silent mode
            SilentInstall,   // Silent mode
            Normal           // Normal mode 
        }

        public enum DisplayMode
        {
            Unknown,
            Embedded,
            None,
            Passive,
            Full
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="managed">Dispose managed values</param>
        protected virtual void Dispose(bool managed)
        {
        }

        /// <summary>
        /// Creates the Views
        /// </summary>
        protected override void Run()
        {
            try
            {
                // Stored before Engine.Detect is called, because the detect handlers in
                // MainWindowViewModel queue work to this dispatcher and shut it down.
                Dispatcher = Dispatcher.CurrentDispatcher;

                // One Model is shared by the window's view model and by Engine.Quit below, which
                // reads FinalResult only after the dispatcher loop has ended.
                Model model = new Model(this);

                // Burn's Display value picks the flow: Embedded is treated as an upgrade, None is
                // the silent mode driven by the launch action, and any other value (Full, Passive,
                // Unknown) gets the interactive UI.
                switch (this.Command.Display)
                {
                    case Display.Embedded:
                        // Upgrade and silent flags are both true, so DetectComplete takes its
                        // no-input branch; the window is built for its data context but never
                        // shown.
                        var mainWindow = new  MainWindow(new MainWindowViewModel(model, true, true));
                        mainWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        Engine.Detect();
                        Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]:  Previous Version found.Installer is upgrading");
                        // Blocks until a handler calls InvokeShutdown; only then is the result
                        // reported to the engine.
                        Dispatcher.Run();
                        Engine.Quit(model.FinalResult);
                        break;

                    case Display.None:

                        // Silent installation of OpsCenter
                        if (this.Command.Action == LaunchAction.Install)
                        {
                            // Stop the installation if the OpsCenter version is same as the one already installed.
                            if (model.GetInstalledOpsCenterVersion() == model.GetInstallingOpsCenterVersion())
                            {
                                Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]:  OpsCenter bundle of version " + Engine.VersionVariables["WixBundleVersion"]?.ToString() + " is already installed.");
                                Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]:  Exiting the installation.");
                                // No view model exists yet, so FinalResult still holds its default
                                // of 0.
                                Engine.Quit(model.FinalResult);
                                return;
                            }

                            // Raw arguments Burn passed through, for example InstallFolder=D:\App;
                            // they are copied into engine variables here, before Engine.Detect
                            // starts the flow that plans the install.
                            string[] commandlinearguments = this.Command.GetCommandLineArgs();
                            if (commandlinearguments.Count() > 0)
                            {
                                ExtractMsiProperties(commandlinearguments);
                            }

                            var mainWindowSilentInstall = new MainWindow(new MainWindowViewModel(model, false, true));
                            // Static flag read by DetectComplete to choose between installing and
                            // shutting down; it must be set before Engine.Detect.
                            MainWindowViewModel.IsUninstall = false;
                            mainWindowSilentInstall.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                            Engine.Detect();
                            Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]:  Silent installation");
                            Dispatcher.Run();
                        }

                        // Silent uninstallation of OpsCenter
                        else if (this.Command.Action == LaunchAction.Uninstall)
                        {
                            var mainWindowSilentUninstall = new MainWindow(new MainWindowViewModel(model, false, true));
                            // Set to true so that, if detection finds nothing installed,
                            // DetectComplete shuts down instead of installing.
                            MainWindowViewModel.IsUninstall = true;
                            mainWindowSilentUninstall.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                            Engine.Detect();
                            Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: Silent installation");
                            Dispatcher.Run();
                        }

                        // Reached after either silent branch's loop ends, and directly for any
                        // other silent launch action, which quits without detecting.
                        Engine.Quit(model.FinalResult);
                        break;

                    default:

                        // Culture Info will be set here
                        ResourceStrings.Culture = new CultureSelector().SetCulture();

                        // Interactive mode: neither upgrade nor silent, so DetectComplete shows
                        // the home or modify view instead of acting on its own.
                        var mainWindowUI = new MainWindow(new MainWindowViewModel(model, false, false));
                        mainWindowUI.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        Engine.Detect();
                        Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: Language Culture :" + ResourceStrings.Culture?.ToString());
                        Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: Creating UI");
                        // Show returns at once; Dispatcher.Run below keeps the window alive until
                        // it is closed or shut down.
                        mainWindowUI.Show();
                        Dispatcher.Run();
                        Engine.Quit(model.FinalResult);
                        break;
                }
            }
            catch (Exception ex)
            {
                Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: " + ex.ToString());
                // Any failure in Run ends the bundle with the exception's error code.
                Engine.Quit(System.Runtime.InteropServices.Marshal.GetHRForException(ex));
            }
        }

        /// <summary>
        /// Extract the commandlineargument variables
        /// </summary>
        private void ExtractMsiProperties(string[] commandLineArguments)
        {
            // Keys are case-sensitive, and a later pair with the same key overwrites an earlier
            // one; arguments without '=' are skipped. Example: InstallFolder=D:\X,
            // UseEnhancedDecoder=1 and /quiet yield two entries.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            foreach (string arg in commandLineArguments)
            {
                // Split on the first '=' only, so in "A=b=c" the value is "b=c".
                List<string> savedValues = new List<string>(arg.Split(new[] { '=' }, 2));
                if (savedValues.Count == 2)
                {
                    keyValuePairs[savedValues[0]] = savedValues[1];
                }
            }

            // Only these two keys are copied into engine variables; any other pairs are ignored.
            if (keyValuePairs.ContainsKey("InstallFolder"))
            {
                this.Engine.StringVariables["InstallFolder"] = keyValuePairs["InstallFolder"];
                Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: InstallFolder :" + keyValuePairs["InstallFolder"]);
            }

            if (keyValuePairs.ContainsKey("UseEnhancedDecoder"))
            {
                // UseEnhancedDecoder=1 becomes the numeric variable 1. Non-numeric or empty text
                // makes Convert.ToInt32 throw, and Run's catch then quits with that exception's
                // HRESULT.
                this.Engine.NumericVariables["UseEnhancedDecoder"] = (long)Convert.ToInt32(keyValuePairs["UseEnhancedDecoder"]);
                Engine.Log(LogLevel.Verbose, "[CustomIXMERIA]: UseEnhancedDecoder :" + keyValuePairs["UseEnhancedDecoder"]);
            }
        }
        #endregion
    }
}
