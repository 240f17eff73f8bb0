// Stand-in for the video management server's client SDK (Dranetia.Serenity): the ranges a camera's PTZ fields must keep; a field without a range is null.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerPtzLimits : ILimits
    {
        public SerLimit X { get; set; }
        public SerLimit Y { get; set; }
        public SerLimit Z { get; set; }
        public SerLimit U { get; set; }
        public SerLimit VX { get; set; }
        public SerLimit VY { get; set; }
        public SerLimit VZ { get; set; }
        public SerLimit vfocus { get; set; }
        public SerLimit viris { get; set; }

        ISerLimit ILimits.X => X;
        ISerLimit ILimits.Y => Y;
        ISerLimit ILimits.Z => Z;
        ISerLimit ILimits.U => U;
        ISerLimit ILimits.VX => VX;
        ISerLimit ILimits.VY => VY;
        ISerLimit ILimits.VZ => VZ;
        ISerLimit ILimits.vfocus => vfocus;
        ISerLimit ILimits.viris => viris;
    }
}
