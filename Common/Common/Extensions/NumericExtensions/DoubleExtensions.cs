namespace Dranetia.Phoenix.Common.Extensions.NumericExtensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// False for zero, negatives, NaN and infinity.
        /// </summary>
        public static bool IsPositiveValue(this double value)
        {
            return value > 0 && !double.IsInfinity(value);
        }
    }
}
