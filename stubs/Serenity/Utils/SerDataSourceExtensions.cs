// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a data source was called.
using System;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public static class SerDataSourceExtensions
    {
        /// <summary>
        /// The name the data source had at the given time; the stand-in keeps no earlier names.
        /// </summary>
        public static string GetNameAtDate(this ISerDataSource dataSource, DateTime date)
        {
            return dataSource?.Name;
        }
    }
}
