// Stand-in for the video management server's client SDK (Dranetia.Serenity): names of licensed features (their wire value is the name).
namespace Dranetia.Serenity.Interfaces
{
    public enum FeatureName
    {
        LPR,
        LPR_VPH,
        NUMBER_LP
    }
}
