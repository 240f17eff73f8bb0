/*
 * Backs the About dialog by exposing the version and three commands. Copy and Support both build
 * one text block with GatherInfoFromDialog: Copy puts it on the clipboard, and Support uses it as
 * the body of a MapiMailMessage with the fixed support recipient and subject. Okay closes whatever
 * window is passed as the command parameter.
 */
using System.Text;
using System.Windows;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Mail;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using GalaSoft.MvvmLight.Command;
namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    public class AboutWindowViewModel : CommonViewModelBase
    {
        private readonly string _version;
        private readonly string emailRecipient = "support@vendor.example";
        private readonly string emailSubject = "Dranetia VideoXpert Player";

        public AboutWindowViewModel(IVersionInformationProvider versionInfoProvider)
        {
            // The version is read once here and never changes, so no change notification is ever
            // raised for Version.
            _version = versionInfoProvider.GetVersion();
            OkayButtonCommand = new RelayCommand<ICloseable>(ExecuteOkayButtonCommand);
            CopyButtonCommand = new RelayCommand(ExecuteCopyButtonCommand);
            SupportButtonCommand = new RelayCommand(ExecuteSupportButtonCommand);
        }

        public string Version
        {
            get { return _version; }
        }

        public RelayCommand<ICloseable> OkayButtonCommand { get; private set; }

        public RelayCommand CopyButtonCommand { get; private set; }

        public RelayCommand SupportButtonCommand { get; private set; }

        private void ExecuteOkayButtonCommand(ICloseable closable)
        {
            // A null parameter, for example an unbound CommandParameter, makes the command do
            // nothing instead of throwing.
            if (closable != null)
            {
                closable.Close();
            }
        }

        private void ExecuteCopyButtonCommand()
        {          
            StringBuilder sb = GatherInfoFromDialog();

            // Clipboard access can throw when another process holds the clipboard. The exception
            // is only logged at debug level, so a failed copy does nothing visible.
            try
            {
                Clipboard.SetDataObject(sb.ToString());
            }
            catch(  System.Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        private StringBuilder GatherInfoFromDialog()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(PhoenixStrings.ExportPlayer_AboutWindowProductLine);
            sb.Append(PhoenixStrings.ExportPlayer_AboutWindowProductName);
            sb.Append(" v.");
            sb.AppendLine(Version);
            sb.Append(PhoenixStrings.ExportPlayer_AboutWindowCopyright);

            return sb;
        }

        private void ExecuteSupportButtonCommand()
        {
            StringBuilder sb = GatherInfoFromDialog();
            MapiMailMessage msg = new MapiMailMessage(emailSubject, sb.ToString());
            msg.Recipients.Add(emailRecipient);
            msg.ShowDialog(false);
        }
    }
}
