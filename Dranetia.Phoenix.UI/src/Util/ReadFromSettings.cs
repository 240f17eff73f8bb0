/*
 * Converts a seconds setting into milliseconds, clamped to a range, with sentinels for no value.
 */
namespace Dranetia.Phoenix.UI.Util
{
    using System;
    using Dranetia.Phoenix.Common.Logging;

    public static class ReadFromSettings
    {
        /// <summary>
        /// Seconds of at least one, up to an hour, in milliseconds.
        /// </summary>
        public static long? GetMilliseconds(int settingValue, int defaultValueInSeconds)
        {
            // allowNull is false here, so this overload never returns null: a setting of 0 gives
            // 1000 and 7200 gives 3600000.
            return GetMilliseconds(settingValue, defaultValueInSeconds, 1, 3600, false);
        }

        public static long? GetMilliseconds(int settingValue, int defaultValueInSeconds, int minValueInSeconds, int maxValueInSeconds, bool allowNull)
        {
            long? milliseconds;
            try
            {
                // -1 and int.MaxValue mean no value only when allowNull is true; otherwise they
                // are clamped like any other number.
                if ((settingValue == -1 || settingValue == int.MaxValue) && allowNull)
                {
                    milliseconds = null;
                }
                else
                {
                    // Clamps before scaling: with min 1 and max 3600, a setting of 90 gives 90000.
                    milliseconds = Math.Min(maxValueInSeconds, Math.Max(minValueInSeconds, settingValue)) * 1000;
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                // On an exception, the default in seconds is scaled without clamping.
                milliseconds = defaultValueInSeconds * 1000;
            }

            return milliseconds;
        }
    }
}
