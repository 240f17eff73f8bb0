// Stand-in for the video management server's client SDK (Dranetia.Serenity): ISerFile.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerFile
    {
    }
}
