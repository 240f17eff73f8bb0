/*
 * Carries a ConfigurationModel through the MvvmLight messenger, and receivers read it from
 * Configuration.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Login
{
    public class ConfigurationSavedMessage : MessageBase
    {
        public ConfigurationModel Configuration { get; set; }

        public ConfigurationSavedMessage(ConfigurationModel configuration)
        {
            Configuration = configuration;
        }
    }
}
