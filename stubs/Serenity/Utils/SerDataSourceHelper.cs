// Stand-in for the video management server's client SDK (Dranetia.Serenity): what the client tells the SDK about data sources.
using System;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public static class SerDataSourceHelper
    {
        /// <summary>
        /// Set by the client: whether a data source has an active alarm.
        /// </summary>
        public static Func<ISerDataSource, bool> CheckAlarmStatusCallback { get; set; }

        public static bool IsAlarmActive(ISerDataSource dataSource) => CheckAlarmStatusCallback?.Invoke(dataSource) == true;
    }
}
