/*
 * Stores and restores per-user login-window choices in the application's Settings: the last
 * selected system and the systems marked to connect automatically. Each is kept as JSON of
 * SerSystemIdentification objects. An MSA system is written with the address "MSA_MODE" in place
 * of its server address and is recognised by that marker when read back. Readers log and swallow
 * exceptions and fall back to defaults, so GetWindowsUserConfig always returns a model. Savers log
 * failures and return false or nothing instead of throwing.
 */
using Newtonsoft.Json;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Login.Models;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Utils;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Services.UserConfiguration
{

    public class UserConfigService : SeManagerBase, IUserConfigService
    {
        public UserConfigService(ISecurityManager securityManager, IMessenger messenger) : base(securityManager, messenger)
        {
        }

        public WindowsUserConfigModel GetWindowsUserConfig()
        {
            WindowsUserConfigModel windowsUserConfig = null;
            try
            {
                // Each getter already catches its own errors and returns a default, so the catch
                // and fallback here cover a failure in building the model itself.
                windowsUserConfig = ToWindowsUserConfigModel(
                    GetLoginWindowLastSystem(),
                    GetAutoConnectSystems());
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            return windowsUserConfig ?? new WindowsUserConfigModel();
        }

        public bool SaveAutoConnectSystems(ConfigurationModel configurationModel)
        {
            try
            {
                // Only sites with ConnectAutomatically set are kept; when none are set, an empty
                // list is handed on to be saved.
                IList<SystemIdentificationInfo> autoConnectSystems = configurationModel.Sites.Where((sc) => sc.ConnectAutomatically).Select((sc) => ToSystemIdentificationInfo(sc)).ToList();
                return SaveAutoConnectSystems(autoConnectSystems);
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            return false;
        }

        public bool SaveAutoConnectSystems(IList<SystemIdentificationInfo> autoConnectSystems)
        {
            try
            {
                // Serialization goes through SerSystemIdentifications, so MSA entries are stored
                // under the "MSA_MODE" marker instead of their address.
                string sSIJson = SerializationHelper.SerializeObjectUsingJsonConvert(ToSerSystemIdentifications(autoConnectSystems));
                if (sSIJson.HasValue())
                {
                    Settings.Default.MSAAutoConnectSystems = sSIJson;
                    Settings.Default.Save();
                    return true;
                }
                // An empty serialization result counts as a failure. It is thrown only to reach
                // the catch, which logs it and returns false, and the stored setting is left
                // unchanged.
                throw new Exception("json is empty");
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            return false;
        }

        private SystemIdentificationInfo GetLoginWindowLastSystem()
        {
            SystemIdentificationInfo systemIdentificationInfo = null;
            try
            {
                // A missing or empty setting leaves the result null. Below, that becomes a default
                // SystemIdentificationInfo: empty address, port 443, LocalSystem.
                string lastSystemJson = Settings.Default.LoginWindowLastSystem;
                if (lastSystemJson.HasValue())
                {
                    SerSystemIdentification sSI = SerializationHelper.DeserializeObjectUsingJsonConvert<SerSystemIdentification>(lastSystemJson);
                    systemIdentificationInfo = ToSystemIdentificationInfo(sSI);
                }
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            return systemIdentificationInfo ?? new SystemIdentificationInfo();
        }

        private IList<SystemIdentificationInfo> GetAutoConnectSystems()
        {
            IList<SystemIdentificationInfo> autoConnectSystems = null;
            try
            {
                string autoConnectSystemsJson = Settings.Default.MSAAutoConnectSystems;
                if (autoConnectSystemsJson.HasValue())
                {
                    // If any entry fails to convert, or Items is missing, the whole list is
                    // dropped and an empty list is returned, never a partial one.
                    autoConnectSystems = SerializationHelper.DeserializeObjectUsingJsonConvert<SerSystemIdentifications>(autoConnectSystemsJson).Items.Select((ssi) => ToSystemIdentificationInfo(ssi)).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
            return autoConnectSystems ?? new List<SystemIdentificationInfo>();
        }

        /// <summary>
        /// Both settings are assigned in memory before the single Save. If serializing the selected
        /// system throws, the catch logs it and Save is skipped, but LoginWindowUseSingleSignOn has
        /// already been assigned in memory.
        /// </summary>
        public void SaveLoginWindowSettings(bool useSingleSignOn, SystemConfigurationModel selectedSystemConfig)
        {
            try
            {
                Settings.Default.LoginWindowUseSingleSignOn = useSingleSignOn;
                Settings.Default.LoginWindowLastSystem = SerializationHelper.SerializeObjectUsingJsonConvert(ToSerSystemIdentification(selectedSystemConfig));
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }
        }

        private WindowsUserConfigModel ToWindowsUserConfigModel(SystemIdentificationInfo loginWindowLastSystem, IList<SystemIdentificationInfo> autoConnectSystems)
        {
            return new WindowsUserConfigModel
            {
                LoginWindowLastSystem = loginWindowLastSystem,
                AutoConnectSystems = autoConnectSystems
            };
        }

        private SerSystemIdentifications ToSerSystemIdentifications(IList<SystemIdentificationInfo> systemIdentificationInfos)
        {
            return new SerSystemIdentifications
            {
                Items = systemIdentificationInfos.Select((acs) => ToSerSystemIdentification(acs)).ToList()
            };
        }

        /// <summary>
        /// Both ToSerSystemIdentification overloads apply one rule: for MSA the address becomes
        /// "MSA_MODE" and the port is kept as given. Example: an MSA system on port 8443 is stored
        /// as address "MSA_MODE", port 8443.
        /// </summary>
        private SerSystemIdentification ToSerSystemIdentification(SystemIdentificationInfo systemIdentificationInfo)
        {
            return new SerSystemIdentification
            {
                ServerAddress = systemIdentificationInfo.ConfigurationType == SystemConfigurationType.MSA ? "MSA_MODE" : systemIdentificationInfo.ServerAddress,
                ServerPort = systemIdentificationInfo.ServerPort
            };
        }

        /// <summary>
        /// Same mapping as the overload above, for the SystemConfigurationModel passed in by
        /// SaveLoginWindowSettings.
        /// </summary>
        private SerSystemIdentification ToSerSystemIdentification(SystemConfigurationModel systemConfiguration)
        {
            return new SerSystemIdentification
            {
                ServerAddress = systemConfiguration.ConfigurationType == SystemConfigurationType.MSA ? "MSA_MODE" : systemConfiguration.ServerAddress,
                ServerPort = systemConfiguration.ServerPort
            };
        }

        private SystemIdentificationInfo ToSystemIdentificationInfo(SerSystemIdentification serSystemInfo)
        {
            // This is an ordinal, case-sensitive match on the marker. "MSA_MODE" restores an MSA
            // entry with an empty address, and any other address is read back as LocalSystem
            // whatever type it was saved from. Example: {"MSA_MODE", 8443} becomes address "",
            // port 8443, MSA.
            bool isMSA = string.Equals(serSystemInfo.ServerAddress, "MSA_MODE");
            return new SystemIdentificationInfo
            {
                ServerAddress = isMSA ? string.Empty : serSystemInfo.ServerAddress,
                ServerPort = serSystemInfo.ServerPort,
                ConfigurationType = isMSA ? SystemConfigurationType.MSA : SystemConfigurationType.LocalSystem
            };
        }

        /// <summary>
        /// The configuration type is copied as is; the MSA marker is applied only later, when the
        /// entry is serialized.
        /// </summary>
        private SystemIdentificationInfo ToSystemIdentificationInfo(SystemConfigurationModel systemConfiguration)
        {
            return new SystemIdentificationInfo
            {
                ServerAddress = systemConfiguration.ServerAddress,
                ServerPort = systemConfiguration.ServerPort,
                ConfigurationType = systemConfiguration.ConfigurationType
            };
        }
    }

    public class WindowsUserConfigModel : SeObservableObject
    {

        private SystemIdentificationInfo _loginWindowLastSystem;
        public SystemIdentificationInfo LoginWindowLastSystem { get { return _loginWindowLastSystem; } set { Set(ref _loginWindowLastSystem, value); } }

        /// <summary>
        /// Starts as an empty list, so it is non-null unless a caller assigns null.
        /// </summary>
        private IList<SystemIdentificationInfo> _autoConnectSystems = new List<SystemIdentificationInfo>();
        public IList<SystemIdentificationInfo> AutoConnectSystems { get { return _autoConnectSystems; } set { Set(ref _autoConnectSystems, value); } }
    }

    /// <summary>
    /// The defaults describe a LocalSystem entry with no address on port 443, which is what
    /// GetLoginWindowLastSystem returns when nothing usable is stored.
    /// </summary>
    public class SystemIdentificationInfo
    {
        public string ServerAddress { get; set; } = string.Empty;
        public int ServerPort { get; set; } = 443;
        public SystemConfigurationType ConfigurationType { get; set; } = SystemConfigurationType.LocalSystem;
    }
}
