/*
 * Holds the playback state of one alert's sound: the alert, its situation settings, how many plays
 * remain, and a timer. The timer is keyed by the alert's key and runs on the UI scheduler. Its
 * interval covers one clip plus the configured loop delay. The constructor creates the timer
 * without starting it, and Dispose stops and releases it.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using System;

namespace Dranetia.Phoenix.UI.Alerts.Models
{
    public class AlertSoundModel : SeObservableObject, IDisposable
    {
        private IAlert _alert;
        private SituationTypeSettingsModel _configurationModel;
        private int _remainingPlayCount;
        private KeyedTimer _wakeupTimer;

        public AlertSoundModel(IAlert alert, SituationTypeSettingsModel configurationModel, int remainingPlayCount,
            ISchedulerFactory schedulerFactory, int durationInSeconds)
        {
            Alert = alert;
            ConfigurationModel = configurationModel;
            RemainingPlayCount = remainingPlayCount;
            
            // Example: a 4 second clip with a loop delay of 6 seconds gives a 10 second wakeup
            // interval. alert and configurationModel are both dereferenced here, so neither may be
            // null.
            int interval = configurationModel.AudioLoopDelayInSeconds + durationInSeconds;
            WakeupTimer = new KeyedTimer(alert.GetKey(), schedulerFactory.GetUIScheduler())
            {
                Interval = TimeSpan.FromSeconds(interval)
            };
        }

        public IAlert Alert
        {
            get => _alert;
            set
            {
                if (_alert != value)
                {
                    _alert = value;
                    NotifyPropertyChanged(nameof(Alert));
                }
            }
        }

        public SituationTypeSettingsModel ConfigurationModel
        {
            get => _configurationModel;
            set
            {
                if (_configurationModel != value)
                {
                    _configurationModel = value;
                    NotifyPropertyChanged(nameof(ConfigurationModel));
                }
            }
        }

        /// <summary>
        /// Raises a change notification only when the value really changes.
        /// </summary>
        public int RemainingPlayCount
        {
            get => _remainingPlayCount;
            set
            {
                if (_remainingPlayCount != value)
                {
                    _remainingPlayCount = value;
                    NotifyPropertyChanged(nameof(RemainingPlayCount));
                }
            }
        }

        public KeyedTimer WakeupTimer
        {
            get => _wakeupTimer;
            set
            {
                if (_wakeupTimer != value)
                {
                    _wakeupTimer = value;
                    NotifyPropertyChanged(nameof(WakeupTimer));
                }
            }
        }

        /// <summary>
        /// Setting WakeupTimer to null makes a second Dispose call do nothing. It also raises a
        /// WakeupTimer change notification.
        /// </summary>
        public void Dispose()
        {
            if (WakeupTimer != null)
            {
                WakeupTimer.Stop();
                WakeupTimer.Dispose();
                WakeupTimer = null;
            }
        }
    }
}
