/*
 * Edits one existing system connection. The constructor copies the chosen model's values into the
 * inherited editable properties. SaveSystem finds the stored site that still has the original
 * server address and uses the old values to decide whether the edit forces a logout or only a
 * stream reset. It then writes the edited values over that site. The result is broadcast as a
 * SystemConfigurationChangedMessage carrying the reset flag, DialogResult is set to true and the
 * window is closed.
 */
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces.Transport;

namespace Dranetia.Phoenix.UI.Prime.Configuration
{
  public class EditSystemConnectionViewModel : ConfigureSystemConnectionWindowViewModel
  {
    private readonly SystemConfigurationModel _systemConfigurationModelToEdit;

    public EditSystemConnectionViewModel(IGlobalWindowManager globalWindowManager, ILoginManager loginManager,
      ISerClientFactory serClientFactory, SystemConfigurationModel systemConfigurationModelToEdit,
      ConfigurationModel configurationModel, ISchedulerFactory schedulerFactory, IMessenger messenger)
      : base(globalWindowManager, loginManager, serClientFactory, configurationModel, schedulerFactory)
    {
      MessengerInstance = messenger;
      _systemConfigurationModelToEdit = systemConfigurationModelToEdit;

      // With no model to edit, the constructor keeps the base class defaults and skips the
      // multicast check at its end.
      if (_systemConfigurationModelToEdit == null)
      {
        return;
      }

      Notes = _systemConfigurationModelToEdit.Notes;
      ServerAddress = _systemConfigurationModelToEdit.ServerAddress;
      _originalServerAddress = ServerAddress;
      ServerPort = _systemConfigurationModelToEdit.ServerPort;
      ServerConnectionBandwidth = _systemConfigurationModelToEdit.ServerConnectionBandwidth;
      ServerUseSSL = _systemConfigurationModelToEdit.ServerUseSSL;
      DesiredProtocol = _systemConfigurationModelToEdit.GetDesiredProtocol();
      SystemName = _systemConfigurationModelToEdit.ServerAlias;
      WarnOnInsecureCertificate = _systemConfigurationModelToEdit.WarnOnInsecureCertificate;
      UseFixedLatency = _systemConfigurationModelToEdit.UseFixedLatency;
      RtpLiveLatencyMs = _systemConfigurationModelToEdit.RtpLiveLatencyMs;

      // Only fields whose name already exists in CustomFields receive a value. Names it does not
      // know are dropped, and where names repeat, the first match is the one updated.
      foreach (var field in _systemConfigurationModelToEdit.CustomFields)
      {
        var current = CustomFields.FirstOrDefault(item => item.Name == field.Name);

        if (current != null)
        {
          current.Value = field.Value;
        }
      }

      LocalhostDisallowsMulticast();
    }

    protected override void SaveSystem(ICloseable windowCloseable)
    {
      // The site is found by the address the dialog was opened with, since ServerAddress may have
      // been changed in the form.
      var config = ConfigurationModel.Sites.FirstOrDefault(s => s.ServerAddress.Equals(_systemConfigurationModelToEdit.ServerAddress));
      // Both flags are computed before the assignments below, because they compare the stored
      // values with the edited ones; after the copy they would find no difference.
      bool resetStream = config != null && RequiresStreamReset(config);

      if (config != null)
      {
        HasChangedRequiringLogout = HasSystemConfigurationModelChangedRequiringLogout(config);
        config.ServerAlias = SystemName;
        config.ServerAddress = ServerAddress;
        config.ServerPort = ServerPort;
        config.Notes = Notes;
        config.ServerConnectionBandwidth = ServerConnectionBandwidth;
        config.ServerUseSSL = ServerUseSSL;
        config.DesiredProtocol = DesiredProtocol;
        config.WarnOnInsecureCertificate = WarnOnInsecureCertificate;
        // The site takes this view model's CustomFields collection itself, not a copy of each
        // value.
        config.CustomFields = CustomFields;
        config.UseFixedLatency = UseFixedLatency;
        config.RtpLiveLatencyMs = RtpLiveLatencyMs;
      }

      MessengerInstance.Send(new SystemConfigurationChangedMessage(config, resetStream));

      DialogResult = true;
      windowCloseable?.Close();
    }

    public bool HasChangedRequiringLogout { get; private set; }

    /// <summary>
    /// A change to the address, the port or the SSL setting counts as requiring a logout; notes,
    /// alias, bandwidth and latency changes do not.
    /// </summary>
    private bool HasSystemConfigurationModelChangedRequiringLogout(
      SystemConfigurationModel originalSystemConfigurationModelValues)
    {
      return originalSystemConfigurationModelValues.ServerAddress != ServerAddress
        || originalSystemConfigurationModelValues.ServerPort != ServerPort
        || !(originalSystemConfigurationModelValues.ServerUseSSL == ServerUseSSL);
    }

    /// <summary>
    /// A change requiring logout takes precedence and yields false. Otherwise any change to
    /// bandwidth, protocol or fixed latency yields true. With those three equal, only the RTP
    /// latency decides: a latency edited from 200 to 300 with nothing else changed gives true.
    /// </summary>
    private bool RequiresStreamReset(SystemConfigurationModel config)
    {
      if (HasSystemConfigurationModelChangedRequiringLogout(config))
      {
        return false;
      }

      if (config.ServerConnectionBandwidth == ServerConnectionBandwidth
        && config.DesiredProtocol == DesiredProtocol
        && config.UseFixedLatency == UseFixedLatency)
      {
        return config.RtpLiveLatencyMs != RtpLiveLatencyMs;
      }

      return true;
    }
  }
}
