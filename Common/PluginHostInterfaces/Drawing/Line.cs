namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public class Line : Overlay
    {
        public Line() : base(OverlayType.LINE)
        {
        }

        /// <summary>
        /// Both ends are in 0-to-1 video coordinates.
        /// </summary>
        public NormalizedPoint StartPoint { get; set; }

        public NormalizedPoint EndPoint { get; set; }

        public ArgbColor LineColor { get; set; }
    }
}
