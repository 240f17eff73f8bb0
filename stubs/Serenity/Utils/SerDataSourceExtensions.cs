// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a data source was called.
using System;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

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

        /// <summary>
        /// A cell's caption of the data source: its number and/or its name (as it was called at the
        /// time), and the name of its system when asked for.
        /// </summary>
        public static string GetCaptionText(this ISerDataSource dataSource, CameraInfoDisplayOptions options, bool showSystemName, DateTime timeUtc)
        {
            if (dataSource == null)
            {
                return string.Empty;
            }

            string name = dataSource.GetNameAtDate(timeUtc);
            string caption;
            if (options == CameraInfoDisplayOptions.Number)
            {
                caption = dataSource.Number.ToString();
            }
            else if (options == CameraInfoDisplayOptions.Name)
            {
                caption = name;
            }
            else
            {
                caption = $"{dataSource.Number} - {name}";
            }

            return showSystemName && !string.IsNullOrEmpty(dataSource.SystemName) ? $"{caption} ({dataSource.SystemName})" : caption;
        }
    }
}
