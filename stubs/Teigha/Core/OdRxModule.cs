// Stand-in for the Teigha (ODA) SDK: a loaded module.
namespace Teigha.Core
{
    public class OdRxModule : OdRxObject
    {
        internal OdRxModule(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
