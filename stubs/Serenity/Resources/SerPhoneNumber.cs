// Stand-in for the video management server's client SDK (Dranetia.Serenity): SerPhoneNumber.
namespace Dranetia.Serenity.Resources
{
    public class SerPhoneNumber
    {
    }
}
