// Stand-in for the Teigha (ODA) SDK: a named table record.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbSymbolTableRecord : OdDbObject
    {
        private string _name;

        public void setName(string name) => _name = name;

        public string getName() => _name;
    }
}
