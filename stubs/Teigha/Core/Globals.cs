// Stand-in for the Teigha (ODA) SDK: the global SDK functions.
namespace Teigha.Core
{
    public static class Globals
    {
        private static readonly OdRxDynamicLinker Linker = new OdRxDynamicLinker();

        internal static string ActivationUserInfo { get; private set; }
        internal static bool IsGsInitialized { get; private set; }

        public static OdRxDynamicLinker odrxDynamicLinker() => Linker;

        /// <summary>
        /// Records the activation; odInitialize checks it.
        /// </summary>
        public static void odActivate(string userInfo, string userSignature)
        {
            ActivationUserInfo = userInfo;
        }

        public static void odgsInitialize()
        {
            IsGsInitialized = true;
        }
    }
}
