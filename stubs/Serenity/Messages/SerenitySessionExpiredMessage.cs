// Stand-in for the video management server's client SDK (Dranetia.Serenity): SerenitySessionExpiredMessage.
namespace Dranetia.Serenity.Messages
{
    public class SerenitySessionExpiredMessage
    {
    }
}
