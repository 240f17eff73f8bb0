// Stand-in for the video management server's client SDK (Dranetia.Serenity): a point given in polar coordinates.
namespace Dranetia.Serenity.Resources
{
    public class SerPolarPtzPoint
    {
        public SerPolarPtzPoint(double pan, double tilt)
        {
            Pan = pan;
            Tilt = tilt;
        }

        public double Pan { get; }
        public double Tilt { get; }
    }
}
