// Stand-in for the Teigha (ODA) SDK: an attribute definition in a block.
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbAttributeDefinition : OdDbText
    {
        private string _tag;

        public string Prompt { get; private set; }

        public static OdDbAttributeDefinition createObject() => new OdDbAttributeDefinition();

        public void setTag(string tag) => _tag = tag;

        public string tag() => _tag;

        public void setPrompt(string prompt) => Prompt = prompt;

        public void setInvisible(bool invisible)
        {
        }
    }
}
