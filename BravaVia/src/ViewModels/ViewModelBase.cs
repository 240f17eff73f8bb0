using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BravaVia.Enums;
using BravaVia.Helpers;

namespace BravaVia.ViewModels
{
    /// <summary>
    /// Base of the wizard's page view models. The installation state and mode live on the main
    /// view model, so every page reads and changes the same values.
    /// </summary>
    public class ViewModelBase : NotifyPropertyChanged
    {
        public ViewModelBase(MainWindowViewModel mainWindowViewModel)
        {
            MainWindowViewModel = mainWindowViewModel;
        }

        /// <summary>
        /// Main window view model
        /// </summary>
        public MainWindowViewModel MainWindowViewModel { get; private set; }

        /// <summary>
        /// Model
        /// </summary>
        public Model Model
        {
            get { return MainWindowViewModel.Model; }
        }

        /// <summary>
        /// BootstrapperApplication
        /// </summary>
        public BootstrapperApplication Bootstrapper
        {
            get { return Model.Bootstrapper; }
        }

        /// <summary>
        /// Engine
        /// </summary>
        public Engine Engine
        {
            get { return Model.Engine; }
        }

        /// <summary>
        /// BurnInstallationState of the main view model
        /// </summary>
        public BurnInstallationState BurnInstallationState
        {
            get { return MainWindowViewModel.BurnInstallationState; }
            set { MainWindowViewModel.BurnInstallationState = value; }
        }

        /// <summary>
        /// Installation Mode of the main view model
        /// </summary>
        public InstallationMode InstallationMode
        {
            get { return MainWindowViewModel.InstallationMode; }
            set { MainWindowViewModel.InstallationMode = value; }
        }

        /// <summary>
        /// Called after the user accepted Exit or Abort in a message box: cancels the installer.
        /// </summary>
        /// <param name="parameter">unused</param>
        public void CheckCancel(string parameter)
        {
            MainWindowViewModel.Canceled = true;
        }
    }
}
