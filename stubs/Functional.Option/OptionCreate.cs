// Stand-in for Functional.Option's static Option helpers.
namespace Functional.Option
{
    public static class Option
    {
        /// <summary>
        /// Some(value), or None when value is null.
        /// </summary>
        public static Option<T> Create<T>(T value)
        {
            return value;
        }

        public static OptionNone None => default(OptionNone);
    }
}
