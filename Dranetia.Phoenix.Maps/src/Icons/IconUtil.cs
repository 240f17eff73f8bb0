using Dranetia.Phoenix.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dranetia.Phoenix.Maps.Icons
{
    /// <summary>
    /// Nomenclature and convenience utility methods associated with advanced map icon use.
    /// </summary>
    public class IconUtil
    {
        /// <summary>
        /// Retrieves all icons available to Phoenix Maps via XAML
        /// </summary>
        /// <param name="forTest">To safe time, only return a dummy imagebuffer and do NOT create the real one during tests</param>
        /// <returns>Dictionary of icon resource name and its icon values</returns>
        public static Dictionary<string, byte[]> GetIncludedIconResources(bool forTest = false)
        {
            // Only DrawingImage entries are collected; other resource types in the dictionary are
            // skipped.
            var results = new Dictionary<string, byte[]>();
            var mapIcons = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Dranetia.Phoenix.Maps;component/Resources/MapIcons.xaml")
            };
            foreach (var key in mapIcons.Keys)
            {
                var image = mapIcons[key] as DrawingImage;

                if (image == null)
                {
                    continue;
                }

                // In test mode each icon maps to an empty array, so callers must not decode it
                // then.
                var data = forTest ? new byte[] { } : GetImageBuffer(image);
                // Keys are cast to string, so a non-string key on a DrawingImage throws.
                results.Add((String)key, data);
            }

            return results;
        }

        private static byte[] GetImageBuffer(ImageSource imageSource)
        {
            // The image is arranged to the source's own size so rendering covers the full bitmap.
            var image = new Image();
            image.Source = imageSource;
            image.Arrange(new Rect(0, 0, imageSource.Width, imageSource.Height));

            // Width and height are truncated to whole pixels; for example 31.7 by 24.2 gives a 31
            // by 24 bitmap at 96 dpi.
            var rtb = new RenderTargetBitmap((int)imageSource.Width, (int)imageSource.Height,
                96, 96, PixelFormats.Pbgra32);
            rtb.Render(image);
            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(rtb));

            // The encoded PNG bytes are copied out before the stream is disposed.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                pngEncoder.Save(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
