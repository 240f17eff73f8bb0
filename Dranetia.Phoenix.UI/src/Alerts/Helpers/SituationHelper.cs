/*
 * Writes situation audio clips into the system temp directory, naming each file from the situation
 * type plus the extension for its content type. It can also report when such a file was last
 * written, so callers can ask only for newer audio. The class builds composite identifiers from
 * system, type and source ids. It turns server situations into SituationModel entries and merges
 * them across several systems so that each event type appears once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Audio;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Alerts.Helpers
{
    public static class SituationHelper
    {
        /// <summary>
        /// Path.GetTempPath returns a path ending in a directory separator, so plain concatenation
        /// below places the file inside the temp folder.
        /// </summary>
        private static readonly string AUDIO_DIRECTORY = Path.GetTempPath();

        /// <summary>
        /// Returns the written path, or null when the input is empty, the content type maps to no
        /// extension, or the write fails. bytes must not be null because its Length is read first.
        /// </summary>
        public static string SaveAudio(byte[] bytes, string contentType, string typeName, IFileIO fileIO)
        {
            if (bytes.Length == 0 || string.IsNullOrWhiteSpace(contentType) || string.IsNullOrWhiteSpace(typeName))
            {
                Log.Debug("Invalid Parameter. Cannot set Audio.");
                return null;
            }

            string fileExtension = AudioHelper.ContentTypeToFileExtension(contentType);
            if (!string.IsNullOrWhiteSpace(fileExtension))
            {
                string fileName = typeName.RemoveIllegalPathCharacters();
                // The same typeName and contentType always give the same path, and
                // GetAudioLastWriteTimeUtc depends on this to find the file again.
                string audioFile = AUDIO_DIRECTORY + fileName + fileExtension;

                #region File Input/Output

                try
                {
                    fileIO.WriteAllBytes(audioFile, bytes);
                    return audioFile;
                }
                catch (IOException e)
                {
                    // File is cached from previous use. So we can directly use it.
                    if (e.Message.ToLower().Contains("because it is being used by another process."))
                    {
                        Log.Debug("Cannot save the Audio File as it is in use. Returning existing audio path.");
                        return audioFile;
                    }

                    // Any other IOException is logged and falls through to return null.
                    Log.DebugException(e);
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }

                #endregion File Input/Output
            }
            else
            {
                Log.DebugFormat1("Invalid Content-Type: {0}", contentType);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the same path as SaveAudio. Returns null when the content type has no extension
        /// or no file exists yet, so callers get no timestamp for audio that was never cached.
        /// </summary>
        public static DateTime? GetAudioLastWriteTimeUtc(string contentType, string typeName)
        {
            string fileExtension = AudioHelper.ContentTypeToFileExtension(contentType);
            if (!string.IsNullOrWhiteSpace(fileExtension))
            {
                string fileName = typeName.RemoveIllegalPathCharacters();
                string audioFile = AUDIO_DIRECTORY + fileName + fileExtension;
                if (File.Exists(audioFile))
                {
                    return File.GetLastWriteTimeUtc(audioFile);
                }
            }
            return null;
        }

        /// <summary>
        /// Parts are joined without separators. For example, systemId "S1", type "Fire" and source
        /// "7" give "S1Fire7", and without a system id they give "Fire7". An empty type yields an
        /// empty string whatever the other parts are.
        /// </summary>
        public static string GetSituationUniqueIdentifier(string systemId, string situationType, string situationSourceId)
        {
            if (!situationType.HasValue())
            {
                return string.Empty;
            }

            if (!systemId.HasValue())
            {
                return situationSourceId.HasValue()
                    ? situationType + situationSourceId
                    : situationType;
            }

            return situationSourceId.HasValue()
                ? systemId + situationType + situationSourceId
                : systemId + situationType;
        }

        private static IEnumerable<SituationModel> GetSituationModels(IList<ISerSituation> serSituations)
        {
            // Falls back to SituationType when the situation has no name, so every model has a
            // display label.
            return serSituations.Select(situation => new SituationModel(situation.Name.HasValue() ? situation.Name : situation.SituationType, situation.SituationType, situation.OppositeSituationType));
        }

        public static async Task<List<SituationModel>> GetSituationsWithDataSourceId(ISerSystem serSystem, bool forceReload)
        {
            List<SituationModel> situationModels = new List<SituationModel>();
            IList<ISerSituation> situations = await serSystem.GetSituationsWithDataSourceIdAsync(forceReload);
            situationModels.AddRange(GetSituationModels(situations));

            return situationModels;
        }

        /// <summary>
        /// Systems are queried one after another. The set uses SituationModelComparer, so models
        /// from different systems that share an EventType collapse to a single entry.
        /// </summary>
        public static async Task<List<SituationModel>> GetSituationsWithDataSourceId(List<ISerSystem> serSystems, bool forceReload)
        {
            HashSet<SituationModel> situationModels = new HashSet<SituationModel>(new SituationModelComparer());
            foreach (ISerSystem serSystem in serSystems)
            {
                IList<ISerSituation> situations = await serSystem.GetSituationsWithDataSourceIdAsync(forceReload);
                situationModels.AddRange(GetSituationModels(situations));
            }

            return situationModels.ToList();
        }
    }

    /// <summary>
    /// Two models count as equal when their EventType matches, regardless of name or opposite type.
    /// Hash and equality both use only EventType, which keeps them consistent.
    /// </summary>
    class SituationModelComparer : IEqualityComparer<SituationModel>
    {
        public int GetHashCode(SituationModel x)
        {
            return x.EventType.GetHashCode();
        }

        public bool Equals(SituationModel x, SituationModel y)
        {
            return x.EventType == y.EventType;
        }
    }
}
