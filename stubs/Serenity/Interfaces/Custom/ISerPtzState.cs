// Stand-in for the video management server's client SDK (Dranetia.Serenity): the digital PTZ state of a cell.
using System.Windows;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerPtzState
    {
        Rect CropBounds { get; set; }
        Size VideoResolution { get; set; }
        double ZoomPercentage { get; set; }
        double ImmersiveDividerPos { get; set; }
        bool IsImmersiveDividerDynamic { get; set; }
        SerCoordinate ImmersiveCoordinate { get; set; }
    }
}
