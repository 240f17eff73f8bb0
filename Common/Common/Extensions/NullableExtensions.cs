namespace Dranetia.Phoenix.Common.Extensions
{
    public static class NullableExtensions
    {
        /// <summary>
        /// True when the value is missing or equals the one given.
        /// </summary>
        public static bool IsNullOrValue<T>(this T? value, T valueToCheck) where T : struct
        {
            return !value.HasValue || value.Value.Equals(valueToCheck);
        }
    }
}
