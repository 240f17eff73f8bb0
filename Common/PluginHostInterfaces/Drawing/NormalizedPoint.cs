namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    /// <summary>
    /// A point in video coordinates, 0 to 1 on each axis.
    /// </summary>
    public class NormalizedPoint
    {
        public NormalizedPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
