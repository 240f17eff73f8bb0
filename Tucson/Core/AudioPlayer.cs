// Stand-in for the video engine's audio renderer: a plain replacement that lets the client's code run.
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;

namespace Dranetia.Phoenix.UI.Tucson.Core
{
    /// <summary>
    /// Stand-in for the audio renderer of the video engine: keeps the source, the play request and the mute state,
    /// and outputs no sound.
    /// </summary>
    public class AudioPlayer : IAudioPlayer
    {
        public bool IsLoaded => Source != null;

        public bool IsMuted { get; private set; }

        public string Source { get; private set; }

        public PlayParameter PlayParameter { get; private set; }

        public AudioModel AudioModel { get; private set; }

        public Task LoadNewSource(string uri, ProtocolType protocol)
        {
            Source = uri;
            AudioModel = uri == null ? null : new AudioModel(uri);
            return Task.CompletedTask;
        }

        public Task UnloadSource()
        {
            Source = null;
            AudioModel = null;
            PlayParameter = null;
            return Task.CompletedTask;
        }

        public Task Play(PlayParameter playParameter)
        {
            PlayParameter = playParameter;
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            PlayParameter = null;
            return Task.CompletedTask;
        }

        public Task Mute()
        {
            IsMuted = true;
            return Task.CompletedTask;
        }

        public Task Unmute(PlayParameter playParameter)
        {
            IsMuted = false;
            if (IsLoaded)
            {
                PlayParameter = playParameter;
            }
            return Task.CompletedTask;
        }
    }
}
