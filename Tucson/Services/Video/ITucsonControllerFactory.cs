using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.Services.Video
{
    /// <summary>
    /// Creates the controllers of the videos cells show.
    /// </summary>
    public interface ITucsonControllerFactory
    {
        ITimestampProvider TimestampProvider { get; }

        /// <summary>
        /// A controller playing an exported clip from a file.
        /// </summary>
        ITucsonController CreateForXportPlayer(ElementCreationMonitor elementCreationMonitor, VideoEndPoint endPoint, PlayParameter startParameter,
            IReceiveStreamMessages receiver, IAudioPlayer audioPlayer, VideoConfiguration configuration);
    }
}
