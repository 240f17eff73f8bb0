/*
 * Plays the audio track of an export clip alongside playback and lets the user mute or unmute it.
 * Initialize stores the clip, loads its audio URI into the injected player when the metadata
 * reports audio, and starts play. Restore resumes later, reloading first if the player is not
 * loaded. Unmuting reuses the play parameter last requested by the Tucson playback controller.
 * Reset unloads the source, clears the clip and leaves the player unmuted.
 */
using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.UI.Tucson.Core;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
   public class ExportAudioViewModel : CommonViewModelBase
   {
      private readonly IAudioPlayer _audioPlayer;
      private readonly IHaveTucsonController _hasTucsonController;
      private bool _isTogglingMute;
      private ExportClipModel _exportClip;

      public ExportAudioViewModel(IAudioPlayer audioPlayer, IHaveTucsonController hasTucsonController)
      {
         this._hasTucsonController = hasTucsonController;
         this._audioPlayer = audioPlayer;

         this.ToggleMuteCommand = new RelayCommand<bool>(this.ExecuteToggleMuteCommand);
      }

      /// <summary>
      /// False when no clip is set as well as when the clip has no audio, so the load and restore
      /// paths then do nothing.
      /// </summary>
      public bool HasAudio => this.ExportClip?.Metadata.HasAudio == true;

      public ExportClipModel ExportClip
      {
         get => this._exportClip;
         private set => this.Set(ref this._exportClip, value);
      }

      public RelayCommand<bool> ToggleMuteCommand { get; }

      public async Task Initialize(ExportClipModel exportClip, PlayParameter startParam)
      {
         // Writes the field directly, bypassing the private setter, so both change notifications
         // are raised by hand below.
         this._exportClip = exportClip;
         this.NotifyPropertyChanged(nameof(this.HasAudio));
         this.NotifyPropertyChanged(nameof(this.ExportClip));

         // Loading must finish before Play; when the clip has no audio nothing is loaded, but Play
         // is still called.
         await this.LoadAudioPlayer();
         await this._audioPlayer.Play(startParam);
      }

      public Task Stop()
      {
         return this._audioPlayer.Stop();
      }

      public async Task Restore(PlayParameter param)
      {
         if (!this.HasAudio)
         {
            return;
         }

         if (!this._audioPlayer.IsLoaded)
         {
            // Extreme corner case.  If somehow the load didn't complete in time, or failed we will load the source again and then play
            await this.LoadAudioPlayer();
         }

         // Just resume the audio and carry on
         await this._audioPlayer.Play(param).ConfigureAwait(false);
      }

      public bool IsMuted
      {
         // Synchronous
         get => this._audioPlayer.IsMuted;
         // The setter discards any value, so muting changes only through ToggleMuteCommand, and
         // the getter reads the player's state on every call.
         set { }
      }

      public bool IsTogglingMute
      {
         get => this._isTogglingMute;
         set
         {
            this._isTogglingMute = value;
            NotifyPropertyChanged(nameof(IsTogglingMute));
         }
      }

      public async Task Reset()
      {
         try
         {
            await this._audioPlayer.UnloadSource();
            this.ExportClip = null;
            // Unmutes with a live play parameter so a later clip does not start muted; a failure
            // in any of these steps is only logged.
            await this._audioPlayer.Unmute(PlayParameter.CreateLivePlayParameter(240));
            this.NotifyPropertyChanged(nameof(this.IsMuted));
         }
         catch (Exception ex)
         {
            Log.DebugException(ex);
         }
      }

      private async Task LoadAudioPlayer()
      {
         if (this.HasAudio)
         {
            var uri = this.GetAudioUri();
            await this._audioPlayer.LoadNewSource(uri.ToUncorruptedString(), ProtocolType.Export)
               .ConfigureAwait(continueOnCapturedContext: false);
         }
      }

      /// <summary>
      /// Throws rather than returning null, so callers check HasAudio first, as LoadAudioPlayer
      /// does.
      /// </summary>
      private Uri GetAudioUri()
      {
         if (this.ExportClip?.Metadata.HasAudio != true)
         {
            throw new InvalidOperationException("No audio available in export clip.");
         }

         return this.ExportClip.AudioUri;
      }

      /// <summary>
      /// async void: exceptions from Mute or Unmute are logged and swallowed here, and the finally block only
      /// clears the busy flag.
      /// </summary>
      private async void ExecuteToggleMuteCommand(bool isMuting)
      {
         // A true parameter asks to mute. Unmuting a player that is already unmuted is rejected
         // here, but a mute request on a muted player falls through and is unmuted below, because
         // the branch follows the player's state rather than the parameter.
         if (!isMuting && !this._audioPlayer.IsMuted)
         {
            Log.Debug("Attempted to unmute an already unmuted audio player. Aborting.");
            return;
         }

         // Blocks a second toggle while the awaited call is in flight; finally resets the flag,
         // including on the early return below.
         if (this.IsTogglingMute)
         {
            Log.Debug("Currently attempting to mute/unmute. Aborting.");
            return;
         }

         try
         {
            this.IsTogglingMute = true;

            if (this._audioPlayer.IsMuted)
            {
               // A live player will have a set play parameter, with an archive player it is set when playhead is moved.
               var param = this._hasTucsonController.TucsonController?.PlaybackController?.LastRequestedPlayParameter;

               // Without a parameter the player stays muted.
               if (param == null)
               {
                  Log.Warn("Could not get the PlayParameter to toggle mute.");
                  return;
               }

               await this.Unmute(param);
            }
            else
            {
               await this.Mute();
            }
         }
         catch (Exception ex)
         {
            Log.DebugException(ex);
         }
         finally
         {
            this.IsTogglingMute = false;
         }
      }

      private async Task Mute()
      {
         await this._audioPlayer.Mute();
         this.NotifyPropertyChanged(nameof(IsMuted));
      }

      private async Task Unmute(PlayParameter param)
      {
         await this._audioPlayer.Unmute(param);
         this.NotifyPropertyChanged(nameof(IsMuted));
      }
   }
}
