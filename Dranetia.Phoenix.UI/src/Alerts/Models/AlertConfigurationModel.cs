/*
 * Builds the alert configuration for one system by loading its situations and wrapping each in a
 * SituationTypeSettingsModel. For situations with audible notification, it also fetches their
 * audio and caches it in a temp file through SituationHelper. The audio is fetched twice: first to
 * learn the content type, then again with the cached file's timestamp so the server can return
 * only newer audio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Alerts.Helpers;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Models
{
    public class AlertConfigurationModel : SeObservableObject
    {
        #region Properties

        private List<SituationTypeSettingsModel> _situationTypes = new List<SituationTypeSettingsModel>();

        public List<SituationTypeSettingsModel> SituationTypes
        {
            get => _situationTypes;
            set
            {
                if (_situationTypes != value)
                {
                    _situationTypes = value;
                    NotifyPropertyChanged(nameof(SituationTypes));
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Returns null, not an empty model, when the system reports no situations. Items are added
        /// straight to the SituationTypes list, so no SituationTypes change notification is raised.
        /// </summary>
        public static async Task<AlertConfigurationModel> LoadConfig(ISerSystem system, IFileIO fileIO)
        {
            var situationTypes = await system.GetSituations();
            if (!situationTypes.Any())
            {
                return null;
            }

            AlertConfigurationModel configModel = new AlertConfigurationModel();

            await situationTypes.ForEachTask(async situation =>
            {
                SituationTypeSettingsModel situationTypeSettings = await CreateSituationTypeSettingsModel(situation, fileIO);
                configModel.SituationTypes.Add(situationTypeSettings);
            });

            return configModel;
        }

        /// <summary>
        /// Errors while fetching or saving audio are logged and swallowed. The settings model is
        /// still returned, with AudioFile left unset.
        /// </summary>
        public static async Task<SituationTypeSettingsModel> CreateSituationTypeSettingsModel(ISerSituation situation, IFileIO fileIO)
        {
            SituationTypeSettingsModel situationTypeSettings = new SituationTypeSettingsModel(situation);

            if (situationTypeSettings.AudibleNotify)
            {
                Serenity.Resources.Custom.SerByteArray audioData = null;
                try
                {
                    // This forced fetch is used for its ContentType, which decides the file
                    // extension needed to locate a cached copy.
                    audioData = await situation.GetAudioAsync(force: true);
                    if (audioData != null)
                    {
                        DateTime? lastWriteTime  = SituationHelper.GetAudioLastWriteTimeUtc(audioData.ContentType,situation.SituationType);
                       
                        // The cached file's timestamp, or null when there is none, is passed as
                        // from. When the result has no bytes, nothing is written and AudioFile
                        // stays unset.
                        audioData = await situation.GetAudioAsync(from: lastWriteTime);
                        if (audioData.Bytes.Length != 0)
                        {
                            situationTypeSettings.AudioFile =
                                SituationHelper.SaveAudio(audioData.Bytes, audioData.ContentType, situation.SituationType, fileIO);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }

            return situationTypeSettings;
        }
    }
}
