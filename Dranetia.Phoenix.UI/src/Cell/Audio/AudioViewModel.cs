/*
 * Manages the audio of one cell. Initialize stores the video data source, the cell and the
 * quality, raises change notifications, mutes when not auto-starting and subscribes to
 * MuteAllMessage. Restore loads the player and plays: it unloads the old source, resolves an
 * endpoint from the audio data source's interfaces filtered by protocol, loads it, then reapplies
 * the cell's mute state. The toggle command and MuteAllMessage both go through Mute and Unmute,
 * which update the player and the cell's IsMuted flag and then broadcast MuteMessage or
 * UnmuteMessage. Initialize must run before Restore or any mute path, because those paths
 * dereference _cell, which only Initialize sets.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell.Audio.Messages;
using Dranetia.Phoenix.UI.Core.Exceptions;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Audio
{
    public class AudioViewModel : SeViewModelBase
    {
        private readonly IAudioPlayer _audioPlayer;
        private readonly IHaveTucsonController _hasTucsonController;
        /// <summary>
        /// Decides which data interfaces GetDataInterface accepts when resolving the audio
        /// endpoint.
        /// </summary>
        private readonly ProtocolType _protocol;
        private ISerDataSource _videoDataSource;
        /// <summary>
        /// Backs IsTogglingMute, which stops a second toggle from starting while an earlier one is
        /// still awaiting the player.
        /// </summary>
        private bool _isTogglingMute;
        private ISerCell _cell;
        private VideoQuality _videoQuality;

        /// <summary>
        /// Constructor for Unit Tests
        /// </summary>
        public AudioViewModel(IAudioPlayer audioPlayer, IHaveTucsonController hasTucsonController, ProtocolType protocol)
        {
            _hasTucsonController = hasTucsonController;
            _audioPlayer = audioPlayer;
            _protocol = protocol;

            ToggleMuteCommand = new RelayCommand<bool>(ExecuteToggleMuteCommand);
        }

        public RelayCommand<bool> ToggleMuteCommand { get; }

        /// <summary>
        /// True only for the High, Low and Source qualities, and only when the data source reports
        /// audio. Any other quality, or a null data source after Cleanup, yields false.
        /// </summary>
        public bool HasAudio
        {
            get
            {
                // `VideoQuality.Source` as this is necessary when backuping/restoring medium cells 
                // `VideoQuality.High` is used  for the crosshair widget to unmute when zooming
                // `VideoQuality.Low` as this is necessary for backuping/restoring small cells.
                if (_videoQuality == VideoQuality.High || _videoQuality == VideoQuality.Low || _videoQuality == VideoQuality.Source)
                {
                    return _videoDataSource?.HasAudio ?? false;
                }
                return false;
            }
        }

        /// <summary>
        /// The audio data source must also exist, be enabled and be online. A null AudioDataSource
        /// makes the comparison with true fail, so the result is false.
        /// </summary>
        public bool AudioEnabled => HasAudio && _videoDataSource?.AudioDataSource?.Enabled == true && _videoDataSource?.AudioDataSource?.IsOnline == true;

        public ISerDataSource VideoDataSource => _videoDataSource;

        public void Initialize(ISerDataSource dataSource, bool autoStart, ISerCell cell, VideoQuality videoQuality)
        {
            _videoQuality = videoQuality;
            _videoDataSource = dataSource;
            _cell = cell;

            // These properties derive from the fields just replaced, so bindings must re-read
            // them.
            NotifyPropertyChanged(nameof(HasAudio));
            NotifyPropertyChanged(nameof(AudioEnabled));
            NotifyPropertyChanged(nameof(VideoDataSource));
          
            if (!autoStart)
            {
                // Not awaited. Mute also sets the cell's IsMuted flag to true and broadcasts
                // MuteMessage.
                Mute().RunAsync();
            }

            // Unregistering first keeps repeated Initialize calls from adding a second
            // MuteAllMessage handler.
            Messenger.Default.Unregister(this);
            Messenger.Default.Register<MuteAllMessage>(this, ReceiveMuteAllMessage);
        }

        public override void Cleanup()
        {
            _audioPlayer.UnloadSource().ConfigureAwait(false);
            // With the data source cleared, HasAudio and AudioEnabled return false from here on.
            _videoDataSource = null;
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }

        public Task Stop()
        {
            // Once stopped, the cell ignores MuteAllMessage until Initialize or Restore registers
            // it again.
            Messenger.Default.Unregister(this);
            return _audioPlayer.Stop();
        }

        public async Task Restore(PlayParameter param, CancellationToken cancelToken)
        {
            Messenger.Default.Unregister(this);
            Messenger.Default.Register<MuteAllMessage>(this, ReceiveMuteAllMessage);

            // The registration above still happens when there is no audio, so this cell is muted
            // by other cells' MuteAll broadcasts.
            if (!HasAudio)
            {
                 return;
            }

            try
            {
                await LoadAudioPlayer(cancelToken);
                // Checked between load and play. The cancellation exception propagates to the
                // caller, as does DataSourceNotFoundException; only missing data interfaces are
                // logged and swallowed.
                cancelToken.ThrowIfCancellationRequested();

                await _audioPlayer.Play(param).ConfigureAwait(false);
            }
            catch (DataInterfaceNotFoundException ex)
            {
                Log.WarnException("Couldn't add the audio interface " + _videoDataSource.AudioDataSource.Name, ex);
            }
        }

        public bool IsMuted
        {
            get => _audioPlayer.IsMuted;
            // Writes from the binding are ignored; the value always comes from the player.
            set { } // Cannot be private because we need XAML two-way binding
        }

        public bool IsTogglingMute
        {
            get => _isTogglingMute;
            set
            {
                _isTogglingMute = value;
                NotifyPropertyChanged(nameof(IsTogglingMute));
            }
        }

        private async Task LoadAudioPlayer(CancellationToken cancelToken)
        {
            // Unloading happens even when HasAudio is now false, so the old source is always
            // released.
            await _audioPlayer.UnloadSource();

            if (HasAudio)
            {
                var uri = await GetAudioUri();
                cancelToken.ThrowIfCancellationRequested();

                await _audioPlayer.LoadNewSource(uri, _protocol);
                cancelToken.ThrowIfCancellationRequested();
            }
            // The cell's stored mute state is reapplied to the freshly loaded player.
            if (_cell.IsMuted)
            {
                await _audioPlayer.Mute();
                NotifyPropertyChanged(nameof(IsMuted));
            }
        }

        private async Task<string> GetAudioUri()
        {
            if (_videoDataSource.AudioDataSource == null)
            {
                // The audio data source is fetched on demand the first time it is missing.
                await _videoDataSource.GetAudioDataSourceAsync();
            }

            var audioDataSource = _videoDataSource.AudioDataSource;
            if (audioDataSource == null)
            {
                throw new DataSourceNotFoundException();
            }

            if (audioDataSource.DataInterfaces == null || audioDataSource.DataInterfaces.Count == 0)
            {
                throw new DataInterfaceNotFoundException($"Could not find data interface for audio datasource {audioDataSource.ID}.");
            }

            var dataInterface = GetDataInterface(audioDataSource.DataInterfaces);
            if (dataInterface == null)
            {
                throw new DataInterfaceNotFoundException($"Could not find a matching data interface for audio datasource {audioDataSource.ID}.");
            }

            return dataInterface.EndPoint;
        }

        /// <summary>
        /// Find data interface supporting the given protocol
        /// </summary>
        /// <returns>The first matching data interface, or null if none was found</returns>
        private ISerDataInterface GetDataInterface(IList<ISerDataInterface> dataInterfaces)
        {
            IList<ISerDataInterface> filteredInterfaces = null;

            // Follow the passed protocol
            if (_protocol == ProtocolType.Rtsp)
            {
                filteredInterfaces = GetRtspInterfaces(dataInterfaces);
            }
            else if (_protocol.HasFlag(ProtocolType.UnicastRtspOverTcp) || _protocol.HasFlag(ProtocolType.UnicastRtspOverUdp))
            {
                // Unicast RTSP supports udp and tcp
                filteredInterfaces = GetUnicastRtspInterfaces(dataInterfaces);
            }
            else
            {
                filteredInterfaces = new List<ISerDataInterface>();
            }

            if (!filteredInterfaces.Any())
            {
                Log.Debug($"No RTSP interface found on the given datasource for {_protocol}.");
                return null;
            }

            // Take the first
            return filteredInterfaces.First();
        }

        /// <summary>
        /// Filter the list to return RTSP data interfaces with the multicast data interfaces first
        /// </summary>
        private List<ISerDataInterface> GetRtspInterfaces(IList<ISerDataInterface> dataInterfaces)
        {
            // OrderBy puts a false key before true, so multicast interfaces (key false) come
            // first. The ordering is stable, so the original order is kept within each group.
            return dataInterfaces.Where(p => p.Protocol == StreamProtocol.RTSP).OrderBy(p => !p.IsMulticast).ToList();
        }

        /// <summary>
        /// Filter the list to return Unicast RTSP data interfaces
        /// </summary>
        /// <returns>Unicast RTSP data interfaces</returns>
        private List<ISerDataInterface> GetUnicastRtspInterfaces(IList<ISerDataInterface> dataInterfaces)
        {
            return GetRtspInterfaces(dataInterfaces).Where(p => !p.IsMulticast).ToList();
        }

        /// <summary>
        /// The action comes from the player's current state, not from the argument; isMuting only
        /// takes part in the first guard.
        /// </summary>
        private async void ExecuteToggleMuteCommand(bool isMuting)
        {
            // Handle race conditions.
            if (!isMuting && !_audioPlayer.IsMuted)
            {
                Log.Debug("Attempted to unmute an already unmuted audio player. Aborting.");
                return;
            }

            // Async void handlers can be re-entered while awaiting, so concurrent toggles are
            // dropped here.
            if (IsTogglingMute)
            {
                Log.Debug("Currently attempting to mute/unmute. Aborting.");
                return;
            }

            try
            {
                IsTogglingMute = true;

                if (_audioPlayer.IsMuted)
                {
                    var param = _hasTucsonController.TucsonController?.PlaybackController?.LastRequestedPlayParameter;

                    // Unmuting needs the last requested play parameter. When it is missing, the
                    // toggle returns early and the finally block still clears the flag.
                    if (param == null)
                    {
                        Log.Warn("Could not get the PlayParameter to toggle mute.");
                        return;
                    }

                    await Unmute(param);               
                }
                else
                {
                    await Mute();
                }
            }
            finally
            {
                IsTogglingMute = false;
            }
        }

        private async Task Mute()
        {
            // The player is muted before the cell flag and the broadcast, so listeners see a state
            // that has already been applied.
            await _audioPlayer.Mute();

            //Update IsMuted of cell
            _cell.IsMuted = true;
            NotifyPropertyChanged(nameof(IsMuted));

            Messenger.Default.Send(new MuteMessage(_cell.Id));
        }

        private async Task Unmute(PlayParameter param)
        {
            var audioModelId = _audioPlayer.AudioModel?.Id.ToString() ?? "(unknown)";
            Log.Debug($"Unmute called for {audioModelId}.");

            await _audioPlayer.Unmute(param);

            //Update IsMuted of cell
            _cell.IsMuted = false;
            NotifyPropertyChanged(nameof(IsMuted));

            Messenger.Default.Send(new UnmuteMessage(_cell.Id));
        }
        
        private void ReceiveMuteAllMessage(MuteAllMessage message)
        {
            // Only the sender cell, and only if it has audio, unmutes; every other receiver,
            // including a sender without audio, mutes. With no known play parameter, a default one
            // is used.
            if (message.SenderId.Equals(_cell.Id) && HasAudio)
            {
                var param = _hasTucsonController?.TucsonController?.PlaybackController?.LastRequestedPlayParameter ?? new PlayParameter();
                Unmute(param).RunAsync();               
            }
            else
            {
                Mute().RunAsync();
            }
        }
    }
}
