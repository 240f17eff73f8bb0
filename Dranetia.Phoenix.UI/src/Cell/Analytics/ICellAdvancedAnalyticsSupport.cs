/*
 * Describes whether a camera cell can use advanced analytics: whether a licence is present, which
 * behavior types are offered, whether zone and counter overlays exist, and whether analytics from
 * ONVIF are present.
 */
using System.Collections.Generic;
using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix.UI.Cell.Analytics
{
    public interface ICellAdvancedAnalyticsSupport
    {
        bool IsAdvancedAnalyticsLicensed { get; }

        /// <summary>
        /// A list of analytic behavior types rather than a single flag, so callers can check each
        /// behavior separately.
        /// </summary>
        IList<AnalyticBehaviorType> AvailableAdvancedAnalyticsBehaviorTypes { get; }

        bool IsAdvancedAnalyticsZoneOverlaysAvailable { get; }

        bool IsAdvancedAnalyticsCounterOverlaysAvailable { get; }

        bool HasOnvifAnalytics { get; }
    }
}
