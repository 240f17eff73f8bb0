/*
 * Backs the page that asks for a restart after setup. The constructor hooks the bootstrapper's
 * Shutdown event, and its handler sets the shutdown result to Restart. The restart command only
 * queues a dispatcher shutdown, so the reboot request comes from that handler when the
 * bootstrapper shuts down.
 */
using System;
using System.Windows.Input;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using BravaVia.Helpers;
using ResourceStrings = BravaVia.Resources.ResourceStrings.Resources;


namespace BravaVia.ViewModels
{
    /// <summary>
    /// Represents view model for restart view
    /// </summary>
    public class RestartViewModel : ViewModelBase
    {
        #region Variables
        private ICommand m_restartButton;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainViewModel"></param>
        public RestartViewModel(MainWindowViewModel mainViewModel) : base(mainViewModel)
        {
            // Once attached, the handler runs on every Shutdown event, including ones not started
            // by the restart button, and each of them requests a restart.
            Bootstrapper.Shutdown += BootstrapperOnShutdown;
        }
        #endregion

        #region Public Command Properties
        /// <summary>
        /// Gets restart header text
        /// </summary>
        public string RestartHeaderText
        {
            get { return ResourceStrings.strRestartHeaderText; }
        }
        /// <summary>
        /// Gets restart button text
        /// </summary>
        public string RestartButtonText
        {
            get { return ResourceStrings.strRestartButtonText; }
        }
        /// <summary>
        /// Gets restart description text
        /// </summary>
        public string RestartDescriptionText
        {
            // Rebuilt from the current mode on each read; for example, Repair fills the template
            // with "repaired".
            get { return string.Format(ResourceStrings.strRestartDescriptionText, GetStringBasedOnInstallationMode()); }
        }
        
        /// <summary>
        /// Restarts the system
        /// </summary>
        public ICommand RestartCommand
        {
            get
            {
                if (m_restartButton == null)
                {
                    m_restartButton = new RelayCommand(
                        param =>
                        {
                            this.Model.Bootstrapper.Dispatcher.BeginInvoke((Action)(() => 
                            {
                                Bootstrapper.Dispatcher.InvokeShutdown();
                            }));
                        },
                        param => true);
                }
                return m_restartButton;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// When application is about to shut down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BootstrapperOnShutdown(object sender, ShutdownEventArgs e)
        {
            // Result.Restart tells the engine to restart the machine as it shuts down.
            e.Result = Result.Restart; 
        }
        /// <summary>
        /// Get string based on installation mode
        /// </summary>
        /// <returns>A string</returns>
        private string GetStringBasedOnInstallationMode()
        {
            switch (MainWindowViewModel.SelectedInstallationMode)
            {
                case Enums.InstallationMode.Install:
                    return "installed";
                case Enums.InstallationMode.Repair:
                    return "repaired";
                case Enums.InstallationMode.Uninstall:
                    return "uninstalled";
                default:
                    // Any mode not listed above falls back to "completed".
                    return "completed";
            }
        }
        #endregion
    }
}
