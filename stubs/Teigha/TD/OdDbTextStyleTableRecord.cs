// Stand-in for the Teigha (ODA) SDK: a text style.
namespace Teigha.TD
{
    public class OdDbTextStyleTableRecord : OdDbSymbolTableRecord
    {
        public string FileName { get; private set; }

        public static OdDbTextStyleTableRecord createObject() => new OdDbTextStyleTableRecord();

        public void setIsShapeFile(bool value)
        {
        }

        public void setTextSize(double value)
        {
        }

        public void setXScale(double value)
        {
        }

        public void setPriorSize(double value)
        {
        }

        public void setObliquingAngle(double value)
        {
        }

        public void setFileName(string value) => FileName = value;

        public void setFont(string typeFace, bool bold, bool italic, int charset, int pitchAndFamily)
        {
        }
    }
}
