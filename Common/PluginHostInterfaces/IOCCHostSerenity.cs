using System.Collections.Generic;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostSerenity
    {
        string GetAuthToken();

        string GetBaseURI();

        /// <summary>
        /// Each SystemInfo carries its own token and base URI, unlike the single values above.
        /// </summary>
        List<SystemInfo> GetConnectedSystems();
    }
}
