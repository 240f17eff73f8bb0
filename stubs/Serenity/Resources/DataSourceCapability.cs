// Stand-in for the video management server's client SDK (Dranetia.Serenity): DataSourceCapability.
namespace Dranetia.Serenity.Resources
{
    public enum DataSourceCapability
    {
        ManualFocus,
        Shutter
    }
}
