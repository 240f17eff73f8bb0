/*
 * Adds a new system entry to the shared configuration when the add-system dialog saves. The form
 * values inherited from the base view model are copied into a new SystemConfigurationModel, a
 * duplicate server address is refused with a message, and only a new address is added to Sites
 * before DialogResult is set and the window closes.
 */
using System.Linq;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Serenity.Interfaces.Transport;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
    /// <summary>
    /// View model for the "add system" dialog
    /// </summary>
    public class AddSystemConnectionViewModel : ConfigureSystemConnectionWindowViewModel
    {
        public AddSystemConnectionViewModel(
            IGlobalWindowManager globalWindowManager,
            ILoginManager loginManager,
            ISerClientFactory serClientFactory,
            ConfigurationModel configurationModel, 
            ISchedulerFactory schedulerFactory)
            : base(globalWindowManager, loginManager, serClientFactory, configurationModel, schedulerFactory)
        {
        }

        /// <summary>
        /// Login name, password and single sign-on come from the current site, so the new system
        /// reuses its credentials; with no current site they are null and single sign-on is false.
        /// A null SystemName becomes an empty alias.
        /// </summary>
        protected override void SaveSystem(ICloseable windowCloseable)
        {
            //Save the entry
            var siteModel = new SystemConfigurationModel
            {
                ServerAddress = ServerAddress,
                ServerPort = ServerPort,
                Notes = Notes,
                ServerConnectionBandwidth = ServerConnectionBandwidth,
                ServerUseSSL = ServerUseSSL,
                DesiredProtocol = DesiredProtocol,
                ServerAlias = SystemName ?? string.Empty,
                WarnOnInsecureCertificate = WarnOnInsecureCertificate,
                CustomFields = CustomFields,
                UserName = ConfigurationModel.CurrentSite?.UserName,
                UserPassword = ConfigurationModel.CurrentSite?.UserPassword,
                UseSingleSignOn = ConfigurationModel.CurrentSite?.UseSingleSignOn == true,
                UseFixedLatency = UseFixedLatency,
                RtpLiveLatencyMs = RtpLiveLatencyMs
            };

            // Only the server address is compared, through Equals, so the same address with a
            // different port still counts as a duplicate.
            if (ConfigurationModel.Sites.Any(s => s.ServerAddress.Equals(siteModel.ServerAddress)))
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                    PhoenixStrings.SystemExistsErrorText,
                    PhoenixStrings.SystemExistsErrorText,
                    new DialogButtonModel(
                        PhoenixStrings.OkButton,
                        new RelayCommand(() => { /* no additional action required */ }))));
                // Returning leaves the dialog open with its input intact so the address can be
                // changed.
                return;
            }

            ConfigurationModel.Sites.Add(siteModel);

            DialogResult = true;
            windowCloseable?.Close();
        }
    }
}
