using NodaTime;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.Services.Video
{
    public class TucsonControllerFactory : ITucsonControllerFactory
    {
        private readonly IClock _clock;

        public TucsonControllerFactory(ITucsonConfig tucsonConfig, IClock clock)
        {
            TimestampProvider = tucsonConfig.TimestampProvider;
            _clock = clock;
        }

        public ITimestampProvider TimestampProvider { get; }

        public ITucsonController CreateForXportPlayer(ElementCreationMonitor elementCreationMonitor, VideoEndPoint endPoint, PlayParameter startParameter,
            IReceiveStreamMessages receiver, IAudioPlayer audioPlayer, VideoConfiguration configuration)
        {
            return new TucsonController(endPoint, startParameter, configuration, receiver, audioPlayer, TimestampProvider, _clock);
        }
    }
}
