namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public class Polygon : Overlay
    {
        public Polygon() : base(OverlayType.POLYGON)
        {
        }

        /// <summary>
        /// The array starts empty rather than null, so a new polygon has no points.
        /// </summary>
        public NormalizedPoint[] Points { get; set; } = new NormalizedPoint[0];

        public ArgbColor LineColor { get; set; }

        public ArgbColor FillColor { get; set; }
    }
}
