// Stand-in for the Teigha (ODA) SDK: the LayerTable.
namespace Teigha.TD
{
    public class OdDbLayerTable : OdDbSymbolTable
    {
    }
}
