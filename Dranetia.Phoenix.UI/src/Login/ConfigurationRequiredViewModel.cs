/*
 * Backs the screen shown when configuration is required, letting the user load an XML
 * configuration file through an open-file dialog or by dropping it, or exit after confirmation.
 * Both load routes end in LoadConfigFile, which deserializes a LoadConfigurationModel and
 * broadcasts it as a LoadConfigurationModelMessage on the default MVVM Light messenger for other
 * code to apply. The drag commands share state: DragEnter validates the data and remembers the
 * file in _dropFile, AcceptConfigFileDrop gates DragOver and Drop, and clearing that flag also
 * forgets the file.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.UI.Util;

namespace Dranetia.Phoenix.UI.Login
{
    public class ConfigurationRequiredViewModel : SeViewModelBase
    {
        private readonly ILoginManager _loginManager;
        private readonly IGlobalWindowManager _globalWindowManager;
        private bool _acceptConfigFileDrop;
        private string _dropFile;

        public RelayCommand ExitCommand { get; private set; }
        public RelayCommand LoadConfigureFileCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragConfigFileEnterCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragConfigFileOverCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragConfigFileLeaveCommand { get; private set; }
        public RelayCommand<DragEventArgs> DragConfigFileDropCommand { get; private set; }

        public ConfigurationRequiredViewModel(ILoginManager loginManager, IGlobalWindowManager globalWindowManager)
        {
            _loginManager = loginManager;
            _globalWindowManager = globalWindowManager;
            ExitCommand = new RelayCommand(ExecuteExitCommand);
            LoadConfigureFileCommand = new RelayCommand(ExecuteLoadConfigureFileCommand);
            DragConfigFileEnterCommand = new RelayCommand<DragEventArgs>(ExecuteDragConfigFileEnterCommand);
            DragConfigFileOverCommand = new RelayCommand<DragEventArgs>(ExecuteDragConfigFileOverCommand);
            DragConfigFileLeaveCommand = new RelayCommand<DragEventArgs>(ExecuteDragConfigFileLeaveCommand);
            DragConfigFileDropCommand = new RelayCommand<DragEventArgs>(ExecuteDragConfigFileDropCommand);
        }

        public ILoginManager LoginManager
        {
            get { return _loginManager; }
        }

        private void ExecuteExitCommand()
        {
            // The Exit button shuts the application down; Cancel closes the dialog and leaves it
            // running.
            _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                PhoenixStrings.ExitVideoExpertTitle,
                PhoenixStrings.ConfigNotCompleteConfirmExitMessage, new[]
                {
                    new DialogButtonModel(PhoenixStrings.ExitButton,
                        new RelayCommand(() => _globalWindowManager.ShutdownApplication()), null, false, false),
                    new DialogButtonCancel(PhoenixStrings.CancelButton, null)
                }));
        }

        private void ExecuteLoadConfigureFileCommand()
        {
            string filename = _globalWindowManager.ShowOpenFileDialog(
                PhoenixStrings.LoadConfigOpenFileDialogTitle, ".xml",
                "XML Files (*.xml)|*.xml");
            if (filename.HasValue())
                LoadConfigFile(filename);
        }

        private void LoadConfigFile(string filename)
        {
            // The reader is disposed whether deserialization succeeds or fails.
            using (var reader = new XmlTextReader(filename))
            {
                var serializer = new DataContractSerializer(typeof(LoadConfigurationModel));
                try
                {
                    // verifyObjectName true makes the serializer reject XML whose root element
                    // does not match the one expected for LoadConfigurationModel.
                    var configModel = (LoadConfigurationModel) serializer.ReadObject(reader, true);
                    Messenger.Default.Send(new LoadConfigurationModelMessage(configModel));
                }
                catch (SerializationException ex)
                {
                    // Only serialization errors are reported as an invalid file; other exceptions
                    // propagate to the caller.
                    Log.DebugException(ex);
                    _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                        PhoenixStrings.InvalidConfigurationFileTitle,
                        PhoenixStrings.InvalidConfigurationFileMessage,
                        new[]
                        {
                            new DialogButtonCancel(PhoenixStrings.OkButton, null)
                        }));
                }
            }
        }

        /// <summary>
        /// Bound by the view to show an acceptable drag; setting it false also clears the
        /// remembered file, so a later drop cannot load an old path.
        /// </summary>
        public bool AcceptConfigFileDrop
        {
            get { return _acceptConfigFileDrop; }
            set
            {
                _acceptConfigFileDrop = value;
                if (!_acceptConfigFileDrop)
                    _dropFile = null;
                NotifyPropertyChanged("AcceptConfigFileDrop");
            }
        }

        /// <summary>
        /// Accepts exactly one dropped file with an .xml extension in any letter case and stores
        /// its path as a side effect. Example: a single report.Xml is accepted, while two XML files
        /// or one .txt file are rejected and leave _dropFile unchanged.
        /// </summary>
        private bool ValidConfigFileDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] filenames = (string[]) e.Data.GetData(DataFormats.FileDrop, true);
                if (filenames.Length == 1 && Path.GetExtension(filenames[0]).ToUpperInvariant() == ".XML")
                {
                    _dropFile = filenames[0];
                    return true;
                }
            }
            return false;
        }

        private void ExecuteDragConfigFileEnterCommand(DragEventArgs e)
        {
            if (ValidConfigFileDrop(e))
            {
                AcceptConfigFileDrop = true;
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                // Rejected drags are marked handled with no drop effect.
                AcceptConfigFileDrop = false;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void ExecuteDragConfigFileOverCommand(DragEventArgs e)
        {
            // Accepted drags are left unhandled here; only rejected ones get no effect.
            if (!AcceptConfigFileDrop)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void ExecuteDragConfigFileLeaveCommand(DragEventArgs e)
        {
            AcceptConfigFileDrop = false;
        }

        /// <summary>
        /// finally resets the flag and _dropFile even when loading throws, so each accepted drag
        /// loads its file at most once.
        /// </summary>
        private void ExecuteDragConfigFileDropCommand(DragEventArgs e)
        {
            if (AcceptConfigFileDrop)
            {
                try
                {
                    if (_dropFile.HasValue())
                        LoadConfigFile(_dropFile);
                }
                finally
                {
                    AcceptConfigFileDrop = false;
                }
            }
        }
    }
}
