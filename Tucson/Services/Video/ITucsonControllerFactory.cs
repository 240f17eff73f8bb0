using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Serenity.Interfaces;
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
        /// Releases what the engine holds for the controllers made (connections, threads).
        /// </summary>
        Task DisposeAsync();

        /// <summary>
        /// A controller playing an exported clip from a file.
        /// </summary>
        ITucsonController CreateForXportPlayer(ElementCreationMonitor elementCreationMonitor, VideoEndPoint endPoint, PlayParameter startParameter,
            IReceiveStreamMessages receiver, IAudioPlayer audioPlayer, VideoConfiguration configuration);

        /// <summary>
        /// A cell's video of the first of the given streams, from playParameter (live when null).
        /// </summary>
        Task<ITucsonController> Create(ElementCreationMonitor elementCreationMonitor, IReadOnlyList<ISerDataInterface> dataInterfaces,
            ISerDataSource metadataDataSource, PlayParameter playParameter, IReceiveStreamMessages receiver, IAudioPlayer audioPlayer,
            VideoConfiguration configuration);
    }
}
