namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public class Ellipse : Overlay
    {
        public Ellipse() : base(OverlayType.ELLIPSE)
        {
        }

        /// <summary>
        /// These are the corners of the ellipse's bounding box, in 0-to-1 video coordinates.
        /// </summary>
        public NormalizedPoint UpperLeft { get; set; }

        public NormalizedPoint BottomRight { get; set; }

        public ArgbColor LineColor { get; set; }

        public ArgbColor FillColor { get; set; }
    }
}
