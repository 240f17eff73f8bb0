using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NodaTime;
using Dranetia.Phoenix.UI.Tucson.Properties;
using Dranetia.Serenity.Interfaces;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.Services.Video
{
    /// <summary>
    /// Makes controllers that share one clock and the config's timestamp provider.
    /// </summary>
    public class TucsonControllerFactory : ITucsonControllerFactory
    {
        private readonly IClock _clock;

        public TucsonControllerFactory(ITucsonConfig tucsonConfig, IClock clock)
        {
            TimestampProvider = tucsonConfig.TimestampProvider;
            _clock = clock;
        }

        public ITimestampProvider TimestampProvider { get; }

        /// <summary>
        /// The stand-in engine opens no connections or threads for its controllers: nothing to release.
        /// </summary>
        public Task DisposeAsync() => Task.CompletedTask;

        public ITucsonController CreateForXportPlayer(ElementCreationMonitor elementCreationMonitor, VideoEndPoint endPoint, PlayParameter startParameter,
            IReceiveStreamMessages receiver, IAudioPlayer audioPlayer, VideoConfiguration configuration)
        {
            return new TucsonController(endPoint, startParameter, configuration, receiver, audioPlayer, TimestampProvider, _clock);
        }

        public Task<ITucsonController> Create(ElementCreationMonitor elementCreationMonitor, IReadOnlyList<ISerDataInterface> dataInterfaces,
            ISerDataSource metadataDataSource, PlayParameter playParameter, IReceiveStreamMessages receiver, IAudioPlayer audioPlayer,
            VideoConfiguration configuration)
        {
            // A null or empty list gives a null data interface.
            ISerDataInterface dataInterface = dataInterfaces?.FirstOrDefault();
            var endPoint = new VideoEndPoint(dataInterface?.EndPoint);
            // Without a play parameter the video starts live, behind now by the LiveBuffer
            // setting.
            var controller = new TucsonController(endPoint, playParameter ?? PlayParameter.CreateLivePlayParameter(Settings.Default.LiveBuffer),
                configuration, receiver, audioPlayer, TimestampProvider, _clock);
            // Attached before returning, so VideoAdded completes once the element's window exists.
            controller.SwitchElement(elementCreationMonitor);
            // The task is already complete when returned.
            return Task.FromResult<ITucsonController>(controller);
        }
    }
}
