// Stand-in for the Teigha (ODA) SDK: the LinetypeTable.
namespace Teigha.TD
{
    public class OdDbLinetypeTable : OdDbSymbolTable
    {
    }
}
