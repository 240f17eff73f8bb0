namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public class Rectangle : Overlay
    {
        public Rectangle() : base(OverlayType.RECTANGLE)
        {
        }

        /// <summary>
        /// Corners are in 0-to-1 video coordinates; TextBox.Box reuses this shape to place its
        /// text.
        /// </summary>
        public NormalizedPoint UpperLeft { get; set; }

        public NormalizedPoint BottomRight { get; set; }

        public ArgbColor LineColor { get; set; }

        public ArgbColor FillColor { get; set; }
    }
}
