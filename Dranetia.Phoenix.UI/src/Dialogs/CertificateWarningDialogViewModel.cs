using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Dialogs
{
    /// <summary>
    /// dialog view model
    /// </summary>
    public class CertificateWarningDialogViewModel : SeViewModelBase
    {
        private readonly IDranetiaToolsManager _dranetiaToolsManager;

        /// <summary>
        /// gets the continue command
        /// </summary>
        public RelayCommand<ICloseable> ContinueCommand { get; private set; }

        /// <summary>
        /// gets the disconnect command
        /// </summary>
        public RelayCommand<ICloseable> DisconnectCommand { get; private set; }

        /// <summary>
        /// gets the open Vx Toolbox command
        /// </summary>
        public RelayCommand OpenVxToolboxCommand { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CertificateWarningDialogViewModel()
        {
            // The manager is fetched once here; the command gate depends on it and a null result
            // keeps the command disabled.
            _dranetiaToolsManager = ServiceLocator.Current.GetInstance<IDranetiaToolsManager>();
            ContinueCommand = new RelayCommand<ICloseable>(ExecuteContinueCommand);
            DisconnectCommand = new RelayCommand<ICloseable>(ExecuteDisconnectCommand);
            // The gate reads AppExists, so the command is enabled only when that reports true.
            OpenVxToolboxCommand = new RelayCommand(ExecuteOpenVxToolboxCommand, CanExecuteOpenDranetiaToolsCommand);
        }

        /// <summary>
        /// gets/sets the system this correspondes to
        /// </summary>
        public string System { get; set; }

        /// <summary>
        /// execute continue command. Close it and set result as true
        /// </summary>
        /// <param name="window"></param>
        private void ExecuteContinueCommand(ICloseable window)
        {
            // True tells the caller that the user chose to go on despite the certificate warning.
            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// execute disconnect command. close it and set result as false
        /// </summary>
        /// <param name="window"></param>
        private void ExecuteDisconnectCommand(ICloseable window)
        {
            // False tells the caller that the user chose to disconnect.
            window.DialogResult = false;
            window.Close();
        }

        /// <summary>
        /// gate to determine if the open Vx toolbox command is executable
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteOpenDranetiaToolsCommand()
        {
            return _dranetiaToolsManager?.AppExists == true;
        }

        /// <summary>
        /// opens Vx toolbox
        /// </summary>
        private void ExecuteOpenVxToolboxCommand()
        {
            // The manager is looked up again here instead of reusing the field.
            ServiceLocator.Current.GetInstance<IDranetiaToolsManager>().Open();
        }
    }
}
