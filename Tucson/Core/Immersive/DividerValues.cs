namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// Where the divider of a split immersive cell lies, as a fraction of the cell's height.
    /// </summary>
    public class DividerValues
    {
        /// <summary>
        /// The height of the divider, in fractions of the view.
        /// </summary>
        public const double DIVIDER_HEIGHT = 0.02;

        public DividerValues(double percentToCenterOfDivider, bool isPositionDynamic = false)
        {
            PercentToCenterOfDivider = percentToCenterOfDivider;
            IsPositionDynamic = isPositionDynamic;
        }

        public double PercentToCenterOfDivider { get; }

        public double PercentHeightOfDivider => PercentToCenterOfDivider > 0 && PercentToCenterOfDivider < 1 ? DIVIDER_HEIGHT : 0;

        /// <summary>
        /// Whether the view moves the divider itself (a dynamic split).
        /// </summary>
        public bool IsPositionDynamic { get; }
    }
}
