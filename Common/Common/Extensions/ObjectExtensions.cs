namespace Dranetia.Phoenix.Common.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The selector's value for the object, or the result type's default when the object is null.
        /// </summary>
        public static TResult ValueOrDefault<T, TResult>(this T obj, System.Func<T, TResult> selector) where T : class
        {
            return obj == null ? default(TResult) : selector(obj);
        }

        /// <summary>
        /// The object as text: itself when it is a string, else its ToString(); null for null.
        /// </summary>
        public static string AsString(this object value)
        {
            return value as string ?? value?.ToString();
        }
    }
}
