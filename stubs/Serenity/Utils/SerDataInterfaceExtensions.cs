// Stand-in for the video management server's client SDK (Dranetia.Serenity): what a stream's resolution is.
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public static class SerDataInterfaceExtensions
    {
        /// <summary>
        /// D1: 704 or 720 pixels wide.
        /// </summary>
        public static bool IsD1Resolution(this ISerDataInterface dataInterface)
        {
            return dataInterface?.XResolution == 704 || dataInterface?.XResolution == 720;
        }

        /// <summary>
        /// SIF: 352 or 360 pixels wide.
        /// </summary>
        public static bool IsSIFResolution(this ISerDataInterface dataInterface)
        {
            return dataInterface?.XResolution == 352 || dataInterface?.XResolution == 360;
        }
    }
}
