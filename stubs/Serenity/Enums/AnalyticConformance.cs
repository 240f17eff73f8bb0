// Stand-in for the video management server's client SDK (Dranetia.Serenity): the analytics profiles a device conforms to.
using System.Runtime.Serialization;

namespace Dranetia.Serenity.Enums
{
    public enum AnalyticConformance
    {
        [EnumMember(Value = "AdvancedMotion")]
        AdvancedMotion
    }
}
