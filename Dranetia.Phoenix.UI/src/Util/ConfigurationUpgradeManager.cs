/*
 * Upgrades a loaded configuration model in place: it fills missing defaults, takes a workstation
 * id from a legacy file, and moves an obsolete shared-display name into the workstation name. Each
 * step reports whether it changed the model, and UpgradeIfNeeded saves the model once if any step
 * did.
 */
using System.IO;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.UI.Login;

namespace Dranetia.Phoenix.UI.Util
{
	public static class ConfigurationUpgradeManager
	{
		public static void UpgradeIfNeeded(IFileIO fileIO, ConfigurationModel configurationModel)
		{
            // Each step is stored in its own variable before the OR, so all three always run;
            // joining the calls with || directly would short-circuit and skip later upgrades.
            bool setDefaultValues = SetDefaultValues(configurationModel);
            bool needToMoveDeviceId = MoveDeviceIdToConfigurationFileIfNeeded(configurationModel, fileIO);
            bool needToMoveDisplayName = MoveSharedDisplayNameToWorkstationNameIfNeeded(configurationModel);
            if (setDefaultValues || needToMoveDeviceId || needToMoveDisplayName)
            {
                ConfigurationFileHelper.SaveConfiguration(configurationModel);
            }
        }

        public static bool SetDefaultValues(ConfigurationModel configurationModel)
        {
            if(configurationModel.EnableGpuDecoding == null ||
                configurationModel.SharedModeShowTitleBar == null)
            {
                // Only null values take the default and an explicit false is kept. For example,
                // EnableGpuDecoding false with SharedModeShowTitleBar null leaves GPU decoding
                // false, sets the title bar to true, and returns true.
                configurationModel.EnableGpuDecoding = configurationModel.EnableGpuDecoding ?? true;
                configurationModel.SharedModeShowTitleBar = configurationModel.SharedModeShowTitleBar ?? true;
                return true;
            }
            return false;
        }

		public static bool MoveDeviceIdToConfigurationFileIfNeeded(ConfigurationModel configurationModel, IFileIO fileIO)
		{
			if (string.IsNullOrEmpty(configurationModel.WorkstationId))
			{
				var deviceIdLocation = Path.Combine(CommonDirectories.CommonAppDataFolder, "DeviceId.config");
				if (fileIO.Exists(deviceIdLocation))
				{
					var deviceId = fileIO.ReadAllText(deviceIdLocation);
					// The file text is used unchanged and the file stays in place, so later runs
					// skip this step only because WorkstationId is now set.
					if (!string.IsNullOrEmpty(deviceId))
					{
						configurationModel.WorkstationId = deviceId;
						return true;
					}
				}
			}
			return false;
		}

		public static bool MoveSharedDisplayNameToWorkstationNameIfNeeded(ConfigurationModel configurationModel)
		{
            if (configurationModel.WorkstationMode == DataTypes.Enum.WorkstationModeOption.SharedDisplayMode &&
                configurationModel.ObsoleteSharedDisplayModeDisplayName != null)
            {
                configurationModel.WorkstationName = configurationModel?.ObsoleteSharedDisplayModeDisplayName;
                // Clearing the obsolete name makes the move happen once, and later calls return
                // false.
                configurationModel.ObsoleteSharedDisplayModeDisplayName = null;
                return true;
            }
            return false;
        }
	}
}
