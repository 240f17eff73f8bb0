// Stand-in for the Teigha (ODA) SDK: a colour.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdCmColor : OdRxObject
    {
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }

        public void setRGB(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }
    }
}
