/*
 * Captures an image of one window by having Win32.PrintWindow draw it into a bitmap of the size
 * the caller asks for, then returns that bitmap encoded as BMP bytes. The window handle is fixed
 * at construction, so every call captures the same window.
 */
using Dranetia.Phoenix.Common.Windows;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dranetia.Phoenix.PluginHost.Client.Container
{
    [Serializable]
    public class ScreenCapturer
    {
        private readonly IntPtr _windowHandle;

        public ScreenCapturer(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
        }

        public byte[] GetScreenshot(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    // The device context is borrowed from the Graphics object. The finally block
                    // returns it before the bitmap is saved, even if PrintWindow throws.
                    var hdc = graphics.GetHdc();
                    bool success;
                    try
                    {
                        success = Win32.PrintWindow(_windowHandle, hdc, 0u);
                    }
                    finally
                    {
                        graphics.ReleaseHdc(hdc);
                    }
                    // Failure is reported only after the device context has been released.
                    if (!success)
                        throw new InvalidOperationException("Couldn't take a screenshot.");
                }

                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Bmp);
                    return stream.ToArray();
                }
            }
        }
    }
}
