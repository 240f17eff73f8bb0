// Stand-in for the Teigha (ODA) SDK: a layer.
namespace Teigha.TD
{
    public class OdDbLayerTableRecord : OdDbSymbolTableRecord
    {
        public OdCmColor Color { get; private set; } = new OdCmColor();
        public bool IsFrozen { get; private set; }

        public static OdDbLayerTableRecord createObject() => new OdDbLayerTableRecord();

        public void setColor(OdCmColor color)
        {
            Color = new OdCmColor();
            Color.setRGB(color.Red, color.Green, color.Blue);
        }

        public void setIsOff(bool isOff)
        {
        }

        public void setIsFrozen(bool isFrozen) => IsFrozen = isFrozen;
    }
}
