/*
 * Defines how callers get configuration models: one model per system id, and one model for the
 * operations center.
 */
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Login
{
    public interface IConfigurationProvider
    {
        SystemConfigurationModel GetSystemConfiguration(string systemId);
        ConfigurationModel GetOpsCenterConfiguration();
    }
}
