// Stand-in for the Teigha (ODA) SDK: a text style.
namespace Teigha.TD
{
    public class OdDbTextStyleTableRecord : OdDbSymbolTableRecord
    {
        public bool IsShapeFile { get; private set; }
        public double TextSize { get; private set; }
        public double XScale { get; private set; }
        public double PriorSize { get; private set; }
        public double ObliquingAngle { get; private set; }
        public string FileName { get; private set; }
        public string TypeFace { get; private set; }

        public static OdDbTextStyleTableRecord createObject() => new OdDbTextStyleTableRecord();

        public void setIsShapeFile(bool value) => IsShapeFile = value;

        public void setTextSize(double value) => TextSize = value;

        public void setXScale(double value) => XScale = value;

        public void setPriorSize(double value) => PriorSize = value;

        public void setObliquingAngle(double value) => ObliquingAngle = value;

        public void setFileName(string value) => FileName = value;

        public void setFont(string typeFace, bool bold, bool italic, int charset, int pitchAndFamily) => TypeFace = typeFace;
    }
}
