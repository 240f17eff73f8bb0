using System;
using System.IO;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// What the client and its plug-ins agree on.
    /// </summary>
    public static class PluginConstants
    {
        /// <summary>
        /// Where plug-ins keep the data of the signed-in user's session; the client deletes it at every login and
        /// logoff.
        /// </summary>
        public static readonly string SESSION_DIR = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dranetia", "OpsCenter", "PluginSession");
    }
}
