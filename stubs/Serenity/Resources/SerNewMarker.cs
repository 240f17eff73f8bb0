// Stand-in for the video management server's client SDK (Dranetia.Serenity): a marker to add to a map.
namespace Dranetia.Serenity.Resources
{
    public class SerNewMarker
    {
        public SerNewMarker(float x, float y, float direction)
        {
            X = x;
            Y = y;
            Direction = direction;
        }

        public float X { get; }
        public float Y { get; }
        public float Direction { get; }
        public SerResourceRef ResourceRef { get; set; }
    }
}
