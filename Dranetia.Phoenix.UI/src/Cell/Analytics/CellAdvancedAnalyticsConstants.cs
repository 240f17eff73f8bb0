using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix.UI.Cell.Analytics
{
    /// <summary>
    /// Provides tweakable constants related to advanced analytics overlay behavior(s) and draw layering.
    /// </summary>
    public static class CellAdvancedAnalyticsConstants
    {

        /// <summary>
        /// Provides a union of analytic behaviors comprising what is considered "zone"
        /// overlay content- to be drawn at a designated layer.
        /// </summary>
        public static readonly AnalyticBehaviorType[] ZONE_OVERLAY_CATEGORY_BEHAVIORS = new AnalyticBehaviorType[]
        {
           AnalyticBehaviorType.AreaOfInterest,
           AnalyticBehaviorType.Line
        };

        /// <summary>
        /// Provides a union of analytic behaviors comprising what is considered "counter"
        /// overlay content- to be drawn at a designated layer.
        /// </summary>
        public static readonly AnalyticBehaviorType[] COUNTER_OVERLAY_CATEGORY_BEHAVIORS = new AnalyticBehaviorType[]
        {
            AnalyticBehaviorType.PeopleCounting
        };

        /// <summary>
        /// Names the two overlay groups; Zone matches ZONE_OVERLAY_CATEGORY_BEHAVIORS and Counter
        /// matches COUNTER_OVERLAY_CATEGORY_BEHAVIORS.
        /// </summary>
        public enum OverlayCategory
        {
            /// <summary>
            /// Areas of interest and lines.
            /// </summary>
            Zone,
            /// <summary>
            /// People counting.
            /// </summary>
            Counter
        }

    }

}
