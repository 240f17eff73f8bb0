// Stand-in for the Teigha (ODA) SDK: a text entity.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbText : OdDbEntity
    {
        private OdGePoint3d _alignmentPoint = new OdGePoint3d();

        public string TextString { get; private set; }
        public OdDbObjectId TextStyle { get; private set; }
        public double Height { get; private set; }
        public TextHorzMode HorizontalMode { get; private set; }

        public void setTextString(string text) => TextString = text;

        public string textString() => TextString;

        public void setTextStyle(OdDbObjectId styleId) => TextStyle = styleId;

        public void setAlignmentPoint(OdGePoint3d point) => _alignmentPoint = new OdGePoint3d(point.x, point.y, point.z);

        public OdGePoint3d alignmentPoint() => new OdGePoint3d(_alignmentPoint.x, _alignmentPoint.y, _alignmentPoint.z);

        public void setHeight(double height) => Height = height;

        public void setHorizontalMode(TextHorzMode mode) => HorizontalMode = mode;
    }
}
