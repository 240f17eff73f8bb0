/*
 * Wraps one server situation as editable alert settings. Most properties read straight through to
 * the situation on each access. AudioFile, AutoAcknowledge and AutoAckTimeout are stored locally,
 * so they can change without altering the situation.
 */
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Alerts.Helpers;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Models
{
    public class SituationTypeSettingsModel : SeObservableObject
    {
        private ISerSituation _serSituation;
        private string _audioFile;

        private bool _autoAcknowledge;
        private int _autoAckTimeout;

        public SituationTypeSettingsModel(ISerSituation serSituation)
        {
            SerSituation = serSituation;

            // An AutoAck above zero turns auto-acknowledge on and also serves as its timeout. Zero
            // or below leaves it off, while the raw value is still copied into AutoAckTimeout.
            AutoAcknowledge = SerSituation.AutoAck > 0;
            AutoAckTimeout = SerSituation.AutoAck;
        }

        public ISerSituation SerSituation
        {
            get => _serSituation;
            protected set
            {
                if (_serSituation != value)
                {
                    _serSituation = value;
                    NotifyPropertyChanged(nameof(SerSituation));
                }
            }
        }

        public string SituationType => SerSituation.SituationType;

        /// <summary>
        /// Plain concatenation, e.g. "S1" + "Fire" + "7" gives "S1Fire7". This is the same order
        /// GetSituationUniqueIdentifier uses when all three parts are present.
        /// </summary>
        public string Key => SerSituation.SystemId + SerSituation.SituationType + SerSituation.SourceDeviceId;

        public bool AudibleNotify => SerSituation.AudibleNotify;

        /// <summary>
        /// Unlike the other setters, this one raises a notification on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public string AudioFile
        {
            get => _audioFile;
            set
            {
                _audioFile = value;
                NotifyPropertyChanged(nameof(AudioFile));
            }
        }

        public int AudioPlayCount => SerSituation.AudiblePlayCount;

        public int AudioLoopDelayInSeconds => SerSituation.AudibleLoopDelay;

        public bool AutoAcknowledge
        {
            get => _autoAcknowledge;
            set => Set(ref _autoAcknowledge, value);
        }

        public int AutoAckTimeout
        {
            get => _autoAckTimeout;
            set => Set(ref _autoAckTimeout, value);
        }

        public bool KeepAlarmIconExpanded => SerSituation.ExpandBanner;
        public string Name => SerSituation.Name;
    }
}
