// Stand-in for the video management server's client SDK (Dranetia.Serenity): the digital PTZ state of a cell as stored.
using System;
using System.Windows;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerPtzState : ISerPtzState
    {
        public SerPtzState()
        {
        }

        public SerPtzState(SerCoordinate immersiveCoordinate)
        {
            ImmersiveCoordinate = immersiveCoordinate;
        }

        public SerPtzState(double zoomPercentage, Rect cropBounds, Size videoResolution)
        {
            ZoomPercentage = zoomPercentage;
            CropBounds = cropBounds;
            VideoResolution = videoResolution;
        }

        public Rect CropBounds { get; set; }
        public Size VideoResolution { get; set; }
        public double ZoomPercentage { get; set; }
        public double ImmersiveDividerPos { get; set; }
        public bool IsImmersiveDividerDynamic { get; set; }
        public SerCoordinate ImmersiveCoordinate { get; set; }

        /// <summary>
        /// Both null, or every number within the precision of the other's.
        /// </summary>
        public static bool AlmostEqual(ISerPtzState a, ISerPtzState b, double precision)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            bool Near(double x, double y) => Math.Abs(x - y) <= precision;
            var coordinatesNear = (a.ImmersiveCoordinate == null && b.ImmersiveCoordinate == null) ||
                                  (a.ImmersiveCoordinate != null && b.ImmersiveCoordinate != null &&
                                   Near(a.ImmersiveCoordinate.X, b.ImmersiveCoordinate.X) &&
                                   Near(a.ImmersiveCoordinate.Y, b.ImmersiveCoordinate.Y) &&
                                   Near(a.ImmersiveCoordinate.Z, b.ImmersiveCoordinate.Z));
            return coordinatesNear && Near(a.ZoomPercentage, b.ZoomPercentage) &&
                   Near(a.CropBounds.X, b.CropBounds.X) && Near(a.CropBounds.Y, b.CropBounds.Y) &&
                   Near(a.CropBounds.Width, b.CropBounds.Width) && Near(a.CropBounds.Height, b.CropBounds.Height) &&
                   Near(a.ImmersiveDividerPos, b.ImmersiveDividerPos) && a.IsImmersiveDividerDynamic == b.IsImmersiveDividerDynamic;
        }
    }
}
