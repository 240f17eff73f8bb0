/*
 * Defines how the configuration file is loaded and saved. Loading takes a flag to force a fresh
 * read from disc, and saving reports success.
 */
namespace Dranetia.Phoenix.UI.Login.Services
{
    public interface IConfigurationFileService
    {
        string ConfigurationFilename { get; }
        ConfigurationModel LoadConfiguration(bool forceReadFromDisc = false);
        bool SaveConfiguration(ConfigurationModel newConfiguration);
    }
}
