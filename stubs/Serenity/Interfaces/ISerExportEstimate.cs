// Stand-in for the video management server's client SDK (Dranetia.Serenity): the estimated size of an export.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerExportEstimate
    {
        int Size { get; }
        bool TooLarge { get; }
    }
}
