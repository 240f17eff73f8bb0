// Stand-in for the video management server's client SDK (Dranetia.Serenity): the SDK's constants.
using System;

namespace Dranetia.Serenity.Resources
{
    public static class SerConstants
    {
        public static readonly Version SERENITY_VERSION_53 = new Version(5, 3);
        public static readonly Version SERENITY_VERSION_54 = new Version(5, 4);
        public static readonly Version SERENITY_VERSION_55 = new Version(5, 5);

        /// <summary>
        /// The property names of events.
        /// </summary>
        public static class EventKeys
        {
            public const string ACCESS_POINT_ID = "access_point_id";
        }
    }
}
