// Stand-in for the Teigha (ODA) SDK: the TextStyleTable.
namespace Teigha.TD
{
    public class OdDbTextStyleTable : OdDbSymbolTable
    {
    }
}
