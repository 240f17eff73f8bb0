using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// The image saved in the format, as base64 text.
        /// </summary>
        public static string ToBase64String(this Image image, ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
