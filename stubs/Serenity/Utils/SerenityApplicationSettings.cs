// Stand-in for the video management server's client SDK (Dranetia.Serenity): how the client application sets up the SDK at start.
namespace Dranetia.Serenity.Utils
{
    public static class SerenityApplicationSettings
    {
        public static bool IsInitialized { get; private set; }
        public static bool UseDeprecatedPtzClient { get; private set; }

        public static void Initialize(bool retryFailedRequests, bool reportConnectionErrors, bool useDeprecatedPtzClient)
        {
            UseDeprecatedPtzClient = useDeprecatedPtzClient;
            IsInitialized = true;
        }
    }
}
