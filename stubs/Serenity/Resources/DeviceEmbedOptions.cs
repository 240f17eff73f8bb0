// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a device query embeds.
namespace Dranetia.Serenity.Resources
{
    public enum DeviceEmbedOptions
    {
        None
    }
}
