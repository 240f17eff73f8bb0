// Stand-in for the video management server's client SDK (Dranetia.Serenity): the ranges a camera's PTZ fields must keep.
namespace Dranetia.Serenity.Interfaces
{
    public interface ILimits
    {
        ISerLimit X { get; }
        ISerLimit Y { get; }
        ISerLimit Z { get; }
        ISerLimit U { get; }
        ISerLimit VX { get; }
        ISerLimit VY { get; }
        ISerLimit VZ { get; }
        ISerLimit vfocus { get; }
        ISerLimit viris { get; }
    }
}
