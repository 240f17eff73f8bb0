// Stand-in for the Teigha (ODA) SDK: the global SDK functions.
namespace Teigha.Core
{
    public static class Globals
    {
        private static readonly OdRxDynamicLinker Linker = new OdRxDynamicLinker();

        public static OdRxDynamicLinker odrxDynamicLinker() => Linker;

        /// <summary>
        /// The stand-in takes no activation: odInitialize refuses whatever is given here.
        /// </summary>
        public static void odActivate(string userInfo, string userSignature)
        {
        }

        public static void odgsInitialize()
        {
        }
    }
}
