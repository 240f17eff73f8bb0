using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// Colours packed in a uint as ABGR: alpha in the top byte, red in the lowest.
    /// </summary>
    public static class ColorExtensions
    {
        public static Color UnpackABGR(this uint packed)
        {
            return Color.FromArgb((byte)(packed >> 24), (byte)packed, (byte)(packed >> 8), (byte)(packed >> 16));
        }

        public static uint PackABGR(this Color color)
        {
            return ((uint)color.A << 24) | ((uint)color.B << 16) | ((uint)color.G << 8) | color.R;
        }

        /// <summary>
        /// The OLE (COLORREF) form: 0x00BBGGRR, without alpha.
        /// </summary>
        public static int ToOle(this Color color)
        {
            return (color.B << 16) | (color.G << 8) | color.R;
        }
    }
}
