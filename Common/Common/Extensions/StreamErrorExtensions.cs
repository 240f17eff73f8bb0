using Dranetia.Phoenix.DataTypes.Streaming;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class StreamErrorExtensions
    {
        /// <summary>
        /// Whether the stream shows no usable video: any error does.
        /// </summary>
        public static bool IsStreamNonFunctional(this StreamError streamError)
        {
            return streamError != StreamError.None;
        }
    }
}
