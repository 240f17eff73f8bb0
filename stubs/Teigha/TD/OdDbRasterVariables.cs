// Stand-in for the Teigha (ODA) SDK: the database raster settings.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbRasterVariables : OdDbObject
    {
        public enum FrameSettings
        {
            kImageFrameInvalid = -1,
            kImageFrameOff = 0,
            kImageFrameAbove = 1,
            kImageFrameBelow = 2
        }

        public static OdDbRasterVariables openRasterVariables(OdDbDatabase db, OpenMode openMode) => db.RasterVariables;

        public void setImageFrame(FrameSettings value)
        {
        }

    }
}
