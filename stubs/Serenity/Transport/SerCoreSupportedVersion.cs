// Stand-in for the video management server's client SDK (Dranetia.Serenity): what the version of the connected server supports.
using System;

namespace Dranetia.Serenity.Transport
{
    public static class SerCoreSupportedVersion
    {
        /// <summary>
        /// The version of the server the client last connected to.
        /// </summary>
        public static Version SerenityVersion { get; internal set; }

        public static bool IsSerenityVersionFourOrGreater() => SerenityVersion != null && SerenityVersion.Major >= 4;
    }
}
