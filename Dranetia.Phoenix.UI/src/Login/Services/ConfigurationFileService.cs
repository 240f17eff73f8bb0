/*
 * Exposes the fixed configuration file name and forwards loading and saving to the static
 * ConfigurationFileHelper, passing forceReadFromDisc through unchanged.
 */
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Login.Services
{
    public class ConfigurationFileService : IConfigurationFileService
    {
        public string ConfigurationFilename { get { return "Configuration.xml"; } }

        public ConfigurationModel LoadConfiguration(bool forceReadFromDisc = false)
        {
            return ConfigurationFileHelper.LoadConfiguration(forceReadFromDisc);
        }

        public bool SaveConfiguration(ConfigurationModel newConfiguration)
        {
            return ConfigurationFileHelper.SaveConfiguration(newConfiguration);
        }
    }
}
