// Stand-in for the Teigha (ODA) SDK: the BlockTable.
namespace Teigha.TD
{
    public class OdDbBlockTable : OdDbSymbolTable
    {
    }
}
