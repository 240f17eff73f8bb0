// Stand-in for the video management server's client SDK (Dranetia.Serenity): the estimated size of an export.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerExportEstimate : ISerExportEstimate
    {
        public SerExportEstimate(int size, bool tooLarge)
        {
            Size = size;
            TooLarge = tooLarge;
        }

        public int Size { get; }
        public bool TooLarge { get; }
    }
}
