// Stand-in for the video management server's client SDK (Dranetia.Serenity): the limits a field of a resource must keep.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Resources
{
    public class SerLimit : ISerLimit
    {
        public double? Minimum { get; set; }

        public double? Maximum { get; set; }

        public T Min<T>() => Convert<T>(Minimum);

        public T Max<T>() => Convert<T>(Maximum);

        public int Min() => Min<int>();

        public int Max() => Max<int>();

        private static T Convert<T>(double? value)
        {
            if (value == null)
            {
                return default(T);
            }
            var type = System.Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)System.Convert.ChangeType(value.Value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
