// Stand-in for the video management server's client SDK (Dranetia.Serenity): AnalyticBehaviorType.
namespace Dranetia.Serenity.Enums
{
    public enum AnalyticBehaviorType
    {
        AreaOfInterest,
        Counter,
        CountingLine,
        DetectionZone,
        Line,
        OrientationClassification,
        PeopleCounting,
        Tailgate,
        Zone
    }
}
