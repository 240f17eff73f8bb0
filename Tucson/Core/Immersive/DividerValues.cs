namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Where the divider of a split immersive cell lies, as a fraction of the cell's height.
    /// </summary>
    public class DividerValues
    {
        public DividerValues(double percentToCenterOfDivider)
        {
            PercentToCenterOfDivider = percentToCenterOfDivider;
        }

        public double PercentToCenterOfDivider { get; }
    }
}
