using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    internal class VideoQualityAdjuster
    {
        /// <summary>
        /// CVXP-23319 The names of the bit rates we use in the app are confusing. 
        /// They don't actually mean what they say they do. 
        /// So rather than fix them, I've added this method to make the place you need to change the thresholds where they're used. 
        /// </summary>
        internal VideoQuality AdjustQualityForBandwidth(ServerConnectionBandwidth serverConnectionBandwidth, VideoQuality requestedQuality)
        {
            // Caps quality by taking the lower of the request and the cap for each bandwidth. Any
            // other bandwidth value leaves the request unchanged.
            switch (serverConnectionBandwidth)
            {
                case ServerConnectionBandwidth.FiveHundredTwelveKbps:
                    requestedQuality = requestedQuality.Lowest(VideoQuality.Unicast_250); //CVXP-19725 
                    break;
                case ServerConnectionBandwidth.OneMbps:
                    requestedQuality = requestedQuality.Lowest(VideoQuality.Unicast_500); //CVXP-19725  CVXP-21621 
                    break;
                case ServerConnectionBandwidth.FiveMbps:
                    requestedQuality = requestedQuality.Lowest(VideoQuality.Unicast_1000); //CVXP-19725
                    break;

                case ServerConnectionBandwidth.TenMbps:
                    requestedQuality = requestedQuality.Lowest(VideoQuality.Unicast_5000); //CVXP-19725
                    break;
            }

            return requestedQuality;
        }

    }
}
