// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerPriorFieldValue.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerPriorFieldValue
    {
    }
}
