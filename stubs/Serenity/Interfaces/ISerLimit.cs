// Stand-in for the video management server's client SDK (Dranetia.Serenity): the limits a field of a resource must keep.
namespace Dranetia.Serenity.Interfaces
{
    public interface ISerLimit
    {
        /// <summary>
        /// The lowest allowed value as T; default(T) (null for a nullable T) when the range has no minimum.
        /// </summary>
        T Min<T>();

        T Max<T>();

        /// <summary>
        /// The lowest allowed value as a whole number (0 when the range has no minimum).
        /// </summary>
        int Min();

        int Max();
    }
}
