namespace Dranetia.Phoenix.DataTypes.Overlays
{
    /// <summary>
    /// The analytics overlays a cell can draw over its video. Each overlay has a descriptive name
    /// and the name of the analytic it shows.
    /// </summary>
    public enum TombstoneOverlay
    {
        SimpleMotionDetection,
        AnalyticsDetectionZones,
        AdvancedAnalyticsBoundingBoxes,
        AdvancedAnalyticsDetectionZones,
        AdvancedAnalyticsCountingLines,
        AdvancedAnalyticsCountingLineCounts,
        Analytics_Vsc_Object_Classification,

        Analytics_Gims_PersonNames = SimpleMotionDetection,
        Analytics_Vsc_Motions = AnalyticsDetectionZones,
        Analytics_Vsc_Bounding_box = AdvancedAnalyticsBoundingBoxes,
        Analytics_Vsc_Area_Intrusion = AdvancedAnalyticsDetectionZones,
        Analytics_Vsc_Line_Crossing = AdvancedAnalyticsCountingLines,
        Analytics_Vsc_Cross_Count = AdvancedAnalyticsCountingLineCounts
    }
}
