using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Plays the audio of a source in step with its video.
    /// </summary>
    public interface IAudioPlayer
    {
        bool IsLoaded { get; }

        bool IsMuted { get; }

        /// <summary>
        /// The loaded source; null when none is.
        /// </summary>
        AudioModel AudioModel { get; }

        Task LoadNewSource(string uri, ProtocolType protocol);

        Task UnloadSource();

        Task Play(PlayParameter playParameter);

        Task Stop();

        Task Mute();

        Task Unmute(PlayParameter playParameter);
    }
}
