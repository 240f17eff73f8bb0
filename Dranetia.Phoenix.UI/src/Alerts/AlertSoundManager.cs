/*
 * Decides whether an alert makes a sound and manages sounds that repeat. An alert with
 * situation-type settings plays its custom audio file through the single media player. If more
 * than one play remains, the alert is kept in _loopingAlerts under its key with a timer whose
 * Elapsed calls PlayCustomSoundAndStartLoop again to play and count down. An alert without
 * settings plays the embedded default sound once. AlertUpdated and AlertRemoved stop both the loop
 * and the current custom sound once an alert is acknowledged, silenced, snoozed or removed.
 * KeyedTimer schedules one Elapsed at a time on a Reactive scheduler and carries the key used to
 * find the loop entry.
 */
using Dranetia.Phoenix.Common.Audio;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Alerts.Models;
using Dranetia.Phoenix.UI.Resources;
using Dranetia.Phoenix.UI.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using Logger = Dranetia.Phoenix.Common.Logging.Log;

namespace Dranetia.Phoenix.UI.Alerts
{
   public class AlertSoundManager
   {
      /// <summary>
      /// Ack states that end a repeating sound; AlertUpdated compares the alert's AckState string
      /// against these.
      /// </summary>
      private static readonly ReadOnlyCollection<string> _stopLoopingAckStateFilter = new ReadOnlyCollection<string>(
         new System.Collections.Generic.List<string> {
            AckState.acked.ToString(),
            AckState.auto_acked.ToString(),
            AckState.silenced.ToString()
         });

      private readonly IAlertsManager _alertsManager;
      private readonly ISchedulerFactory _schedulerFactory;
      
      private readonly SoundPlayer _soundPlayer;
      private readonly IMediaPlayer _mediaPlayer;
      private readonly IFileIO _fileIO;
      /// <summary>
      /// Embedded default sound, shared by the one SoundPlayer; every play first rewinds it to
      /// position 0.
      /// </summary>
      private readonly UnmanagedMemoryStream _defaultSound = Resources.Sounds.AlertSound;

      private readonly IGlobalWindowManager _globalWindowManager;

      /// <summary>
      /// Keyed by alert.GetKey(); an entry exists only while an alert still has plays left after
      /// the current one.
      /// </summary>
      private readonly ConcurrentDictionary<object, AlertSoundModel> _loopingAlerts = new ConcurrentDictionary<object, AlertSoundModel>();

      /// <summary>
      /// Key of the alert the media player was last asked to play, or empty; StopCustomSound stops
      /// the media only for this key. It is set after any attempt on an existing file, even if
      /// opening failed.
      /// </summary>
      private string _currentlyPlayingAlertKey = "";

      public AlertSoundManager(IAlertsManager alertsManager, ISchedulerFactory schedulerFactory, IMediaPlayer mediaPlayer, IFileIO fileIO, IGlobalWindowManager globalWindowManager)
      {
         _alertsManager = alertsManager;
         _schedulerFactory = schedulerFactory;
         _soundPlayer = new SoundPlayer(_defaultSound);
         _mediaPlayer = mediaPlayer;
         _fileIO = fileIO;
         _globalWindowManager = globalWindowManager;
      }

      /// <summary>
      /// loopSoundOnly only blocks the default sound. isFromRetroactiveQuery is passed on as
      /// silenceSound, so a retroactive alert with settings starts its loop without the first play.
      /// </summary>
      private async Task HandleAlertSound(IAlert alert, bool isFromRetroactiveQuery, bool loopSoundOnly)
      {
         if (_globalWindowManager.IsSharedDisplayMode)
         {
            return; // Alarm sound should not be played in shared display mode
         }

         var situationTypeSettings = alert.SituationTypeSettings;
         if (situationTypeSettings != null)
         {
            // Check if alert sound should be suppressed
            if (situationTypeSettings.AudioPlayCount == 0)
            {
               // A play count of 0 means no sound at all and is checked before AudibleNotify.
               Logger.DebugFormat1("Suppressing alert sound for situtation type \"{0}\" with PlayCount=0", situationTypeSettings.SituationType);
               return;
            }
            else if (!situationTypeSettings.AudibleNotify)
            {
               Logger.DebugFormat1("Suppressing alert sound for situtation type \"{0}\" with AudibleNotify=false", situationTypeSettings.SituationType);
               return;
            }

            // Yields null when the alert is not looping, which makes the loop start fresh from
            // AudioPlayCount; otherwise the existing count continues.
            _loopingAlerts.TryGetValue(alert.GetKey(), out var alertSoundModel);
            await PlayCustomSoundAndStartLoop(alert, situationTypeSettings, isFromRetroactiveQuery, alertSoundModel);
         }
         else
         {
            // Play a default sound?
            if (!loopSoundOnly && !isFromRetroactiveQuery && alert.IsAudible)
            {
               // Stop and rewind so each new alert restarts the default sound from its start; Play
               // returns at once.
               _soundPlayer.Stop();
               _soundPlayer.Stream.Position = 0;
               _soundPlayer.Play(); // play is async
            }
         }
      }

      public Task AlertAdded(IAlert alert, bool isFromRetroactiveQuery)
      {
         return HandleAlertSound(alert, isFromRetroactiveQuery, false);
      }

      public async Task AlertUpdated(IAlert alert, bool isSuppressedChanged, bool isSnoozeChanged)
      {
         var lookupKey = alert.GetKey();

         // Resumes the sound of an alert that is un-suppressed or un-snoozed while it still needs
         // acknowledgement; loopSoundOnly keeps the default sound from playing here.
         if ((isSuppressedChanged || isSnoozeChanged) && alert.NeedsAcknowledgement && !alert.IsSuppressed && !alert.IsSnoozed)
         {
            await HandleAlertSound(alert, false, true);
         }
         else if (_loopingAlerts.ContainsKey(lookupKey) || _currentlyPlayingAlertKey.Equals(lookupKey))
         {
            // Only an alert that is looping or owns the current media is checked; an ending ack
            // state or a snooze stops both the loop and the media.
            if (_stopLoopingAckStateFilter.Contains(alert.AckState))
            {
               StopLoopingAlertByKey(lookupKey);
               StopCustomSound(lookupKey);
            }
            else if (alert.IsSnoozed)
            {
               StopLoopingAlertByKey(lookupKey);
               StopCustomSound(lookupKey);
            }
         }
      }

      public void AlertRemoved(object lookupKey)
      {
         // A key that is not a string becomes null in the next call, so it stops only the loop.
         StopLoopingAlertByKey(lookupKey);
         StopCustomSound(lookupKey as string);
      }

      public void Clear()
      {
         // Each StopLoopingAlert removes one entry, so this ends once the dictionary is empty; the
         // media player itself is not stopped.
         while (_loopingAlerts.Count > 0)
         {
            var alertSoundModel = _loopingAlerts.Values.First();
            StopLoopingAlert(alertSoundModel.Alert);
         }
      }

      /// <summary>
      /// Returns whether the first play of this call succeeded, or true when nothing was due. Trace
      /// with AudioPlayCount 3: a new alert plays, drops to 2 and starts a loop. The first tick
      /// plays, sets 1 and restarts the timer. The second tick plays and hits the ==1 branch, which
      /// removes the loop, giving 3 plays.
      /// </summary>
      private async Task<bool> PlayCustomSoundAndStartLoop(IAlert alert, SituationTypeSettingsModel situationTypeSettings, bool silenceSound, AlertSoundModel alertSoundModel)
      {
         if (situationTypeSettings == null)
         {
            throw new ArgumentNullException();
         }

         // A new loop takes its count from the settings; a timer tick takes the remaining count
         // from the model.
         int remainingPlayCount = (alertSoundModel == null) ? situationTypeSettings.AudioPlayCount : alertSoundModel.RemainingPlayCount;
         if (remainingPlayCount == 0)
         {
            if (alertSoundModel != null)
            {
               // A model never reaches 0 here, because the ==1 branch removes it as it decrements.
               throw new ArgumentException("alertSoundModel must be null if remainingPlayCount=0.");
            }
            return true;
         }
         else if (remainingPlayCount == 1)
         {
            bool successPlaying = true;
            if (silenceSound == false)
            {
               // PlayCustomSound returns the duration in seconds, or -1 when no custom media
               // played.
               successPlaying = await PlayCustomSound(situationTypeSettings.AudioFile, true, alert.GetKey()) > -1;
            }

            // if remaining play count is 1, then we just need to make sure it is no longer in the loop
            if (alertSoundModel != null)
            {
               // Decremented before StopLoopingAlert removes and disposes the model.
               alertSoundModel.RemainingPlayCount--;
               StopLoopingAlert(alertSoundModel.Alert);
            }
            return successPlaying;
         }
         else
         {
            bool initialPlayOfTheSound = true;
            // Becomes the model's initial seconds value, and is 0 when the sound was silenced or
            // failed.
            int initialPlaySecondCount = -1;
            // ignore silenceSound if new looping AlertSoundModel and remainingPlayCount >= 0
            //
            if (silenceSound == false)
            {
               initialPlaySecondCount = await PlayCustomSound(situationTypeSettings.AudioFile, true, alert.GetKey());
               initialPlayOfTheSound = (initialPlaySecondCount > -1);
            }

            // -1 is never decremented, so that alert repeats until it is acked, snoozed, removed
            // or cleared.
            if (remainingPlayCount != -1)
            {
               remainingPlayCount--;
            }

            if (alertSoundModel == null)
            {
               StartLoopingAlert(new AlertSoundModel(alert, situationTypeSettings, remainingPlayCount, _schedulerFactory, (initialPlaySecondCount > -1) ? initialPlaySecondCount : 0));
            }
            else
            {
               alertSoundModel.RemainingPlayCount = remainingPlayCount;
               if (alertSoundModel.WakeupTimer != null)
               {
                  // Restarts the existing model's timer for the next repeat.
                  alertSoundModel.WakeupTimer.Start();
               }
               else
               {
                  throw new ArgumentNullException("alertSoundModel.WakeupTimer has already been disposed.");
               }
            }
            return initialPlayOfTheSound;
         }
      }

      private void StartLoopingAlert(AlertSoundModel alertSoundModel)
      {
         var lookupKey = alertSoundModel.Alert.GetKey();
         // Any earlier model for the same key is removed and disposed first, so each key has at
         // most one timer; the handler is attached only when the add succeeds.
         StopLoopingAlertByKey(lookupKey);
         if (_loopingAlerts.TryAdd(lookupKey, alertSoundModel))
         {
            alertSoundModel.WakeupTimer.Elapsed += LoopTimerElapsed;
            alertSoundModel.WakeupTimer.Start();
         }
      }

      private void StopLoopingAlert(IAlert alert)
      {
         StopLoopingAlertByKey(alert.GetKey());
      }

      private void StopLoopingAlertByKey(object lookupKey)
      {
         if (_loopingAlerts.TryRemove(lookupKey, out var alertSoundModel))
         {
            if (alertSoundModel != null)
            {
               if (alertSoundModel.WakeupTimer != null)
               {
                  // The handler is detached before disposing so this timer no longer calls back
                  // into the loop.
                  alertSoundModel.WakeupTimer.Elapsed -= LoopTimerElapsed;
               }
               alertSoundModel.Dispose();
            }
         }
      }

      /// <summary>
      /// Runs on each loop tick. Being async void, it has no caller to get exceptions, so it logs
      /// them. A tick whose key is no longer in _loopingAlerts is ignored.
      /// </summary>
      private async void LoopTimerElapsed(object sender, EventArgs e)
      {
         Logger.Debug("Loop Timer Elapsed.");
         var timer = sender as KeyedTimer;
         if (timer == null || timer.Key == null || !_loopingAlerts.TryGetValue(timer.Key, out var alertSoundModel) || alertSoundModel == null)
         {
            Logger.Debug("unknown object in loop timer.");
            return;
         }

         try
         {
            await PlayCustomSoundAndStartLoop(alertSoundModel.Alert, alertSoundModel.ConfigurationModel, false, alertSoundModel);
         }
         catch (Exception ex)
         {
            Logger.WarnException(ex);
         }
      }

      /// <summary>
      /// An empty or missing file falls back to the default sound and returns -1, which logs the
      /// warning when warn is set. The media is reopened only if its source differs, so repeats of
      /// one file reuse the opened media.
      /// </summary>
      private async Task<int> PlayCustomSound(string audioFile, bool warn = true, string alertKey = "")
      {
         int duration = -1;
         if (!string.IsNullOrEmpty(audioFile) && _fileIO.Exists(audioFile))
         {
            try
            {
               Logger.DebugFormat1("Playing {0}", audioFile);
               var audioFileUri = new Uri(audioFile);
               // There is a single media player, so any sound already playing is cut off first.
               _mediaPlayer.StopFromUI();
               var success = false;
               if (_mediaPlayer.MediaSource != audioFileUri)
               {
                  success = await _mediaPlayer.OpenFromUIAsync(audioFileUri);
               }
               else
               {
                  success = true;
               }
               if (success)
               {
                  _mediaPlayer.PlayFromUI();
                  duration = _mediaPlayer.TotalSeconds;
               }
               else
               {
                  Logger.Debug("Media was not opened. Do not play.");
               }

               _currentlyPlayingAlertKey = alertKey;
            }
            catch (Exception ex)
            {
               // After a failure no alert owns the media.
               _currentlyPlayingAlertKey = string.Empty;
               Logger.DebugException("Error thrown when playing audio.", ex);
            }
         }
         else
         {
            _soundPlayer.Stop();
            _soundPlayer.Stream.Position = 0;
            _soundPlayer.Play();
         }

         if (warn && duration < 0)
         {
            Logger.Warn("Failed to play custom alert sound " + audioFile);
         }
         Logger.DebugFormat1("Duration: {0}", duration);

         return duration;
      }

      private void _mediaPlayer_MediaEnded(object sender, EventArgs e)
      {
         _currentlyPlayingAlertKey = string.Empty;
      }

      /// <summary>
      /// Stops and closes the media only when alertKey owns the current playback; the return value
      /// tells whether it did.
      /// </summary>
      private bool StopCustomSound(string alertKey)
      {
         bool isStopped = false;
         if (string.Equals(_currentlyPlayingAlertKey, alertKey))
         {
            _mediaPlayer.StopFromUI();
            _mediaPlayer.CloseFromUI();
            _currentlyPlayingAlertKey = string.Empty;
            isStopped = true;
         }
         return isStopped;
      }
   }

   /// <summary>
   /// One-shot timer: each Start raises Elapsed once, after the Interval in effect at that call.
   /// Key lets the handler find the entry that owns the timer.
   /// </summary>
   public class KeyedTimer : IDisposable
   {
      private readonly System.Reactive.Concurrency.IScheduler _scheduler;
      /// <summary>
      /// Starts as Disposable.Empty, so Stop or a first Start always has a handle to dispose.
      /// </summary>
      System.IDisposable _pendingActionHandle = System.Reactive.Disposables.Disposable.Empty;

      public object Key { get; private set; }
      public TimeSpan Interval { get; set; }

      public event EventHandler Elapsed;

      public KeyedTimer(object key, System.Reactive.Concurrency.IScheduler scheduler)
      {
         Key = key;
         _scheduler = scheduler;
      }

      public void Start()
      {
         // Any pending tick from an earlier Start is cancelled first, so only one Elapsed is
         // scheduled at a time and Stop can always cancel it.
         _pendingActionHandle.Dispose();
         _pendingActionHandle = System.Reactive.Concurrency.Scheduler.Schedule(_scheduler, Interval, RaiseElapsed);
      }

      public void Stop()
      {
         _pendingActionHandle.Dispose();
      }

      public void Dispose()
      {
         Stop();
      }

      private void RaiseElapsed()
      {
         // Raised on whatever thread the scheduler runs the action on.
         Elapsed?.Invoke(this, EventArgs.Empty);
      }
   }
}
