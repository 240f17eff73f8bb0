// Stand-in for the Teigha (ODA) SDK: a text entity.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbText : OdDbEntity
    {
        public string TextString { get; private set; }

        public void setTextString(string text) => TextString = text;

        public string textString() => TextString;

        public void setTextStyle(OdDbObjectId styleId)
        {
        }

        public void setAlignmentPoint(OdGePoint3d point)
        {
        }

        public void setHeight(double height)
        {
        }

        public void setHorizontalMode(TextHorzMode mode)
        {
        }
    }
}
