// Stand-in for the Teigha (ODA) SDK: a device rectangle in pixels.
namespace Teigha.Core
{
    public class OdGsDCRect : OdRxObject
    {
        public OdGsDCRect(int xMin, int xMax, int yMin, int yMax)
        {
            XMin = xMin;
            XMax = xMax;
            YMin = yMin;
            YMax = yMax;
        }

        public int XMin { get; }
        public int XMax { get; }
        public int YMin { get; }
        public int YMax { get; }
        internal int Width => System.Math.Abs(XMax - XMin);
        internal int Height => System.Math.Abs(YMax - YMin);
    }
}
