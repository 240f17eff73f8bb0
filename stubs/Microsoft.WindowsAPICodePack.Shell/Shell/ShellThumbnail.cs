// Stand-in for Microsoft.WindowsAPICodePack-Shell: a file's icon (the one Windows associates with it) in two sizes.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellThumbnail : IDisposable
    {
        private const int SMALL_SIZE = 16;
        private const int MEDIUM_SIZE = 32;
        private readonly string _path;
        private Icon _icon;
        private Bitmap _smallBitmap;

        internal ShellThumbnail(string path)
        {
            _path = path;
        }

        private Icon Icon => _icon ?? (_icon = Icon.ExtractAssociatedIcon(_path));

        public Bitmap SmallBitmap => _smallBitmap ?? (_smallBitmap = new Bitmap(Icon.ToBitmap(), SMALL_SIZE, SMALL_SIZE));

        public BitmapSource MediumBitmapSource
        {
            get
            {
                var source = Imaging.CreateBitmapSourceFromHIcon(Icon.Handle, Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(MEDIUM_SIZE, MEDIUM_SIZE));
                source.Freeze();
                return source;
            }
        }

        public void Dispose()
        {
            _smallBitmap?.Dispose();
            _icon?.Dispose();
        }
    }
}
