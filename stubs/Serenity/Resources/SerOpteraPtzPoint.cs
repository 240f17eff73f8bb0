// Stand-in for the video management server's client SDK (Dranetia.Serenity): a point of a panoramic camera that a linked PTZ camera turns to.
namespace Dranetia.Serenity.Resources
{
    public class SerOpteraPtzPoint
    {
        public SerOpteraPtzPoint(SerPolarPtzPoint point)
        {
            Point = point;
        }

        public SerPolarPtzPoint Point { get; }
    }
}
