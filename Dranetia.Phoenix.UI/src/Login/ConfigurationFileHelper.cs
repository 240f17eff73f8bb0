#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CommonServiceLocator;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Encryption;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;
using EncryptionType = Dranetia.Phoenix.Common.Encryption.SymmetricEncryption.EncryptionType;

#endregion

namespace Dranetia.Phoenix.UI.Login
{
	/// <summary>
	/// 	Static class with extension methods to handle loading and saving of configuration files.
	/// </summary>
	public static class ConfigurationFileHelper
	{
		#region Fields

		public const string STORED_FILE_NAME = "Configuration.xml";
		public const string STORED_SHARED_DISPLAY_FILE_NAME = "SharedDisplay.xml";

		/// <summary>
		/// 	If you are going to change this version, you need to be aware of the conficting changes between developers
		/// 	who will then need to revert to their code. It is recommended that the person changing this tell the whole
		/// 	team this change needs to be made.
		/// </summary>
		private const string CURRENT_CONFIG_VERSION = "2.2";

		private const string DES_CONFIG_VERSION = "2.0";
		private const EncryptionType CURRENT_ENCRYPTION_TYPE = EncryptionType.FIPS_AES_CBC_128_BIT;

		private static ConfigurationModel _configurationModel = null;
		private static readonly SHA256 HashProvider = SHA256.Create();
		private static readonly List<string> _corruptedConfigData = new List<string>();

		#endregion Fields

		#region Methods

		/// <summary>
		/// 	Loads current configuration file and returns hydrated object
		/// </summary>
		public static ConfigurationModel LoadConfiguration(bool forceReadFromDisc = false)
		{
			if (_configurationModel != null && !forceReadFromDisc)
			{
				return _configurationModel;
			}
			try
			{
				string filename = StringExtensions.IncludeTrailingBackslash(CommonDirectories.CommonAppDataFolder) + STORED_FILE_NAME;
				DateTime lastModifiedDateUtc = File.GetLastWriteTimeUtc(filename);

				using (Stream fs = GetConfigurationFileStream(STORED_FILE_NAME, FileMode.Open, FileAccess.Read))
				{
					var serializerSettings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment };

					using (XmlReader xtr = XmlReader.Create(fs, serializerSettings))
					{
						var xs = new XmlSerializer(typeof(ConfigurationModel));
						var configurationModel = (ConfigurationModel)xs.Deserialize(xtr);

						xtr.Close();
						fs.Close();
						DecryptConfiguration(configurationModel);

						EliminateDuplicateSystems(configurationModel);

						UpgradeEncryptionIfNeeded(configurationModel);

						MigrateCurrentSite(configurationModel, filename);

						// This is a temporary model required for the loading of any sites. If we save for any reasons we do not want to store the decrypted information.
						_configurationModel = new ConfigurationModel();
						_configurationModel.CopyFrom(configurationModel);

						_configurationModel.LastModified = lastModifiedDateUtc;
					}
				}
			}
			catch (Exception exception)
			{
				Log.DebugException(exception);
			}

			return _configurationModel;
		}

		/// <summary>
		/// Converts the admin password to a hashed value for backward compatibility with workstations that have only the old admin password field
		/// </summary>
		public static bool ConvertAdminPasswordIfNeeded(ConfigurationModel config)
		{
			if (config.AdminPasswordHash.IsNullOrEmpty() && !config.AdminPassword.IsNullOrEmpty())
			{
				UpdateAdminPasswordHash(config.AdminPassword, config);
				config.AdminPassword = string.Empty;
				UpdateConfigVersion(config);
				return true;
			}

			return false;
		}

		private static bool UpgradeEncryptionIfNeeded(ConfigurationModel config)
		{
			var isNeedToConvertEncryption = GetEncryptionType(config.ConfigVersion) != CURRENT_ENCRYPTION_TYPE;
			var isNeedToConvertAdminPassword = ConvertAdminPasswordIfNeeded(config);
			if (isNeedToConvertEncryption || isNeedToConvertAdminPassword)
			{
				UpdateConfigVersion(config);
				SaveConfiguration(config);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Migrate setting from versions after 3.18 where the current site was stored seperately into the configuration
		/// </summary>
		/// <param name="configToMigrate"></param>
		/// <param name="configFileName"></param>
		private static void MigrateCurrentSite(ConfigurationModel configToMigrate, string configFileName)
		{
			if (configToMigrate.SharedModeSystemConfig != null)
			{
				return;
			}

			try
			{
				MigrateCurrentSiteConfigurationModel oldConfig = XMLUtil.DeserializeObjectFromFileUsingXmlSerializer<
					MigrateCurrentSiteConfigurationModel>(configFileName, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });

				if (oldConfig?.CurrentSite != null)
				{
					configToMigrate.SharedModeSystemConfig = oldConfig.CurrentSite;
				}
			}
			catch (Exception exception)
			{
				Log.DebugException(exception);
			}
		}

		private static string GetUserIdKey(string userId)
		{
			return userId.ToUpper();
		}

		public static void MergeSystemsList(IList<SystemConfigurationModel> newSites, ConfigurationModel configModel, bool hasEncryptedData = false)
		{
			MergeSystemsList(newSites, configModel?.Sites, hasEncryptedData);
		}

		public static void MergeSystemsList(IList<SystemConfigurationModel> newSites, IList<SystemConfigurationModel> existingSites,
			bool hasEncryptedData = false)
		{
			if (newSites == null || existingSites == null)
			{
				return;
			}

			foreach (var newSite in newSites)
			{
				if (existingSites.FirstOrDefault(s => s.ServerAddress == newSite.ServerAddress) == null)
				{
					if (hasEncryptedData)
					{
						DecryptSiteModel(newSite, CURRENT_ENCRYPTION_TYPE);
					}

					existingSites.Add(newSite);
				}
			}
		}

		public static IList<SystemConfigurationModel> LoadSystemsList(string systemsListFileName)
		{
			var systemList = new List<SystemConfigurationModel>();
			try
			{
				if (File.Exists(systemsListFileName))
				{
					systemList = SerializationUtils.DeserializeFromFile<List<SystemConfigurationModel>>(systemsListFileName);
				}
				else
				{
					throw new FileNotFoundException(systemsListFileName);
				}
			}
			catch (Exception ex)
			{
				Log.DebugException(ex);
				throw;
			}
			return systemList;
		}

		private static Stream GetConfigurationFileStream(string fileName, FileMode mode, FileAccess access)
		{
			var file = new FileInfo(StringExtensions.IncludeTrailingBackslash(CommonDirectories.CommonAppDataFolder) + fileName);

			if (!file.Directory.Exists)
			{
				if (access == FileAccess.ReadWrite || access == FileAccess.Write)
				{
					file.Directory.Create();
				}
			}
			return file.Open(mode, access);
		}

		/// <summary>
		/// 	Saves current configuration with several options
		/// </summary>
		public static bool SaveConfiguration(ConfigurationModel newConfiguration)
		{
			var tempConfig = new ConfigurationModel();
			tempConfig.CopyFrom(newConfiguration);
			EncryptConfiguration(tempConfig);

			UpdateConfigVersion(newConfiguration);

			SaveXmlConfiguration(tempConfig, STORED_FILE_NAME);

			_configurationModel = new ConfigurationModel();
			_configurationModel.CopyFrom(newConfiguration);

			return true;
		}

		public static void EncryptConfiguration(ConfigurationModel config)
		{
			// Make sure we mark this configuration with the latest CURRENT_CONFIG_VERSION
			UpdateConfigVersion(config);

			var encryptionType = GetEncryptionType(config.ConfigVersion);

			// Make sure we don't keep clear password around
			config.AdminPassword = null;

			config.AdminUsername = EncryptData(config.AdminUsername, encryptionType);
			config.SharedModeUsername = EncryptData(config.SharedModeUsername, encryptionType);
			config.SharedModePassword = EncryptData(config.SharedModePassword, encryptionType);
			config.SharedSystemsConfigPathUsername = EncryptData(config.SharedSystemsConfigPathUsername, encryptionType);
			config.SharedSystemsConfigPathPassword = EncryptData(config.SharedSystemsConfigPathPassword, encryptionType);

			foreach (var siteModel in config.Sites)
			{
				EncryptSiteModel(siteModel, encryptionType);
			}
		}

		private static void UpdateConfigVersion(ConfigurationModel config)
		{
			if (!(config.ConfigVersion?.Equals(CURRENT_CONFIG_VERSION) ?? false))
			{
				config.ConfigVersion = CURRENT_CONFIG_VERSION;
			}
		}

		private static void EncryptSiteModel(SystemConfigurationModel siteModel, EncryptionType encryptionType)
		{
			siteModel.UserName = !string.IsNullOrEmpty(siteModel.UserName) ? EncryptData(siteModel.UserName, encryptionType) : null;
			siteModel.UserPassword = !string.IsNullOrEmpty(siteModel.UserPassword) ? EncryptData(siteModel.UserPassword, encryptionType) : null;
		}

		private static void DecryptSiteModel(SystemConfigurationModel siteModel, EncryptionType encryptionType)
		{
			siteModel.UserName = !string.IsNullOrEmpty(siteModel.UserName) ? DecryptData(siteModel.UserName, encryptionType) : null;
			siteModel.UserPassword = !string.IsNullOrEmpty(siteModel.UserPassword) ? DecryptData(siteModel.UserPassword, encryptionType) : null;
		}

		public static void DecryptConfiguration(ConfigurationModel config)
		{
			if (string.IsNullOrEmpty(config.ConfigVersion))
			{
				// Most likely a fresh install and no config file present yet. No need to do anything in that case.
				return;
			}

			EncryptionType encryptionType = GetEncryptionType(config.ConfigVersion);

			// First time logging in with hashed password, we have to convert the config admin password to hash value and have the same behavior as converting admin password process
			_corruptedConfigData.Clear(); // clear the bad stuff collection together to start loading the config
			config.AdminPassword = config.AdminPasswordHash.IsNullOrEmpty() && !config.AdminPassword.IsNullOrEmpty()
				? DecryptData(config.AdminPassword, encryptionType)
				: string.Empty;
			config.AdminUsername = DecryptData(config.AdminUsername, encryptionType);
			config.SharedModeUsername = DecryptData(config.SharedModeUsername, encryptionType);
			config.SharedModePassword = DecryptData(config.SharedModePassword, encryptionType);
			config.SharedSystemsConfigPathUsername = DecryptData(config.SharedSystemsConfigPathUsername, encryptionType);
			config.SharedSystemsConfigPathPassword = DecryptData(config.SharedSystemsConfigPathPassword, encryptionType);

			foreach (var siteModel in config.Sites)
			{
				DecryptSiteModel(siteModel, encryptionType);
			}
		}

		private static void EliminateDuplicateSystems(ConfigurationModel configurationModel)
		{
			var distinctSystems = configurationModel.Sites.Distinct().ToList();
			if (distinctSystems.Count != configurationModel.Sites.Count)
			{
				configurationModel.Sites.Clear();
				distinctSystems.ForEach(s => { configurationModel.Sites.Add(s); });
			}
		}

		private static string EncryptData(string data, EncryptionType encryptionType)
		{
			var returnValue = string.Empty;

			if (data == null)
			{
				return string.Empty;
			}

			if (encryptionType == EncryptionType.None)
			{
				return data;
			}

			try
			{
				if (!_corruptedConfigData.Contains(data))
				{
					returnValue = data.Encrypt(encryptionType);
				}
				else
				{
					returnValue = data;
				}
			}
			catch (Exception ex)
			{
				Log.DebugException(ex);
			}

			return returnValue;
		}

		private static string DecryptData(string data, EncryptionType encryptionType)
		{
			var returnValue = string.Empty;

			if (string.IsNullOrEmpty(data))
			{
				return returnValue;
			}

			if (encryptionType == EncryptionType.None)
			{
				return data;
			}

			try
			{
				returnValue = data.Decrypt(encryptionType);
			}
			catch (Exception e)
			{
				HandleBadDecryption(data, e);
			}

			return returnValue;
		}

		private static void HandleBadDecryption(string data, Exception ex)
		{
			// Do not try and re-encrypt this mess! Don't do it.
			_corruptedConfigData.Add(data);
			Log.DebugException(ex);
		}

		private static void SaveXmlConfiguration<T>(T config, string fileName)
		{
			using (Stream fs = GetConfigurationFileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
			{
				var serializerSettings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
				using (XmlWriter xtw = XmlWriter.Create(fs, serializerSettings))
				{
					XmlSerializer xs = new XmlSerializer(typeof(T));
					xs.Serialize(xtw, config);
					xtw.Close();
				}
				fs.Close();
			}
			Log.Debug("Saved " + fileName);
		}

		private static EncryptionType GetEncryptionType(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return EncryptionType.None;
			}
			if (version.Equals(DES_CONFIG_VERSION))
			{
				return EncryptionType.DES;
			}

			return EncryptionType.FIPS_AES_CBC_128_BIT;
		}

		public static bool IsFeatureSupported(string currentVersion, string versionFeatureWasIntroduced)
		{
			try
			{
				if (string.IsNullOrEmpty(currentVersion) || string.IsNullOrEmpty(versionFeatureWasIntroduced))
				{
					throw new Exception("Version is null or empty.");
				}

				var releaseVersion = new Version(currentVersion);
				var minReleaseVersion = new Version(versionFeatureWasIntroduced);

				return releaseVersion >= minReleaseVersion;
			}
			catch (Exception ex)
			{
				Log.DebugException(ex);
			}
			return false;
		}

		/// <summary>
		/// This method is used to hash a string
		/// </summary>
		/// <param name="data"></param>
		/// <param name="salt"></param>
		/// <returns></returns>
		public static String GetEncodedHash(string data, string salt)
		{
			if (string.IsNullOrEmpty(data))
			{
				return string.Empty;
			}

			byte[] dataBytes = Encoding.UTF8.GetBytes(data);
			byte[] bytesToHash = dataBytes;
			if (salt != null)
			{
				byte[] saltBytes = Encoding.UTF8.GetBytes(salt);
				bytesToHash = new byte[saltBytes.Length + dataBytes.Length];
				Buffer.BlockCopy(saltBytes, 0, bytesToHash, 0, saltBytes.Length);
				Buffer.BlockCopy(dataBytes, 0, bytesToHash, saltBytes.Length, dataBytes.Length);
			}

			return Convert.ToBase64String(HashProvider.ComputeHash(bytesToHash));
		}

		/// <summary>
		/// Hashes the specified password using the salt present in the specified config
		/// </summary>
		/// <param name="password"></param>
		/// <param name="config"></param>
		/// <returns></returns>
		public static string GetAdminPasswordHash(string password, ConfigurationModel config)
		{
			if (config.AdminPasswordSalt.IsNullOrEmpty())
			{
				throw new Exception("AdminPasswordSalt is null or empty.");
			}

			return GetEncodedHash(password, config.AdminPasswordSalt);
		}

		/// <summary>
		/// Updates the admin password salt and admin password hash in the config
		/// </summary>
		/// <param name="password"></param>
		/// <param name="config"></param>
		public static void UpdateAdminPasswordHash(string password, ConfigurationModel config)
		{
			// Update salt and hash
			config.AdminPasswordSalt = GetRandomSalt();
			config.AdminPasswordHash = GetEncodedHash(password, config.AdminPasswordSalt);
		}

		/// <summary>
		/// A convenience method to hash a test password using the specified salt in order to verify against the stored hash
		/// </summary>
		/// <param name="password"></param>
		/// <param name="config"></param>
		/// <returns></returns>
		public static bool ValidateAdminPassword(string password, ConfigurationModel config)
		{
			if (config.AdminPasswordHash.IsNullOrEmpty() || config.AdminPasswordSalt.IsNullOrEmpty())
			{
				throw new Exception("AdminPasswordHash/Salt is null or empty.");
			}

			return config.AdminPasswordHash.Equals(GetEncodedHash(password, config.AdminPasswordSalt));
		}

		private static string GetRandomSalt()
		{
			return Guid.NewGuid().ToString().Replace("-", "");
		}

		/// <summary>
		/// We have determined the shared mode number is system specific setting so we shouldn't store it in our 
		/// global settings file. This main is to migrate setting from 3.25.1 and below to use server setting for sharedmode number
		/// </summary>
		/// <param name="configurationModel"></param>
		/// <returns></returns>
		public static void MigrateSharedDisplayNumberIfNeeded(ConfigurationModel configurationModel)
		{
			if (configurationModel.ObsoleteSharedDisplayModeNumber.HasValue)
			{
				var monitorRepo = ServiceLocator.Current.GetInstance<IMonitorConfigRepository>();
				var config = monitorRepo.MonitorConfigCollection.FirstOrDefault();
				if (config != null)
				{
					config.MonitorNumber = configurationModel.ObsoleteSharedDisplayModeNumber;
					configurationModel.ObsoleteSharedDisplayModeNumber = null;
					monitorRepo.Save(false);
					ConfigurationFileHelper.SaveConfiguration(configurationModel);
				}
			}
		}

		#endregion Methods
	}

	[XmlRoot(ElementName = "ConfigurationModel", Namespace = "http://schemas.datacontract.org/2004/07/Dranetia.Phoenix.UI.Login")]
	[DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	public class MigrateCurrentSiteConfigurationModel
	{
		// Previously a model was stored for the current site in addition to the list of sites in the configuration
		public SystemConfigurationModel CurrentSite { get; set; }
	}
}
