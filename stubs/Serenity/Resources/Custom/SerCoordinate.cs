// Stand-in for the video management server's client SDK (Dranetia.Serenity): a position of an immersive (panoramic) view.
namespace Dranetia.Serenity.Resources.Custom
{
    public class SerCoordinate
    {
        public SerCoordinate()
        {
        }

        public SerCoordinate(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
