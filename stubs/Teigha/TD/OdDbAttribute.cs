// Stand-in for the Teigha (ODA) SDK: an attribute of a block reference.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbAttribute : OdDbText
    {
        private string _tag;

        public static OdDbAttribute createObject() => new OdDbAttribute();

        public void setTag(string tag) => _tag = tag;

        public string tag() => _tag;
    }
}
