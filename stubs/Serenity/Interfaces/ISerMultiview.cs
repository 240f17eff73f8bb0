// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerMultiview.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerMultiview
    {
    }
}
