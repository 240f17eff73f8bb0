/*
 * Extension methods on ISerCell that pick a starting play parameter for a cell and clear its
 * stored state. GetInitialPlayParameter returns live playback unless the cell has a single
 * playback state whose VcrMode is not None; in that case it resumes timed play from that state.
 * The two reset methods clear overlapping sets of properties. ResetVideoInfo leaves ContentType
 * and the plugin fields as they are, and also sets a new data source, cloud-first storage and
 * muting.
 */
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Tucson.Properties;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;
using System;

namespace Dranetia.Phoenix.UI.Util
{
    public static class ISerCellExtensions
    {
        /// <summary>
        /// A null cell, a missing playback state and VcrMode.None all give live play with the
        /// configured LiveBuffer. Only a cell in a VCR mode resumes at its stored timestamp and
        /// speed.
        /// </summary>
        public static PlayParameter GetInitialPlayParameter(this ISerCell cell)
        {
            if (cell == null)
            {
                return PlayParameter.CreateLivePlayParameter(Tucson.Properties.Settings.Default.LiveBuffer);
            }

            var playbackState = cell.SinglePlaybackState;
            if (playbackState == null || playbackState.VcrMode == VcrMode.None)
            {
                return PlayParameter.CreateLivePlayParameter(Tucson.Properties.Settings.Default.LiveBuffer);
            }

            // NodaTime's FromDateTimeUtc needs a DateTime of Utc kind, so Local and Unspecified
            // values are converted first. ToUniversalTime treats Unspecified as local time.
            var tempTime = playbackState.Timestamp.Kind == DateTimeKind.Utc ? playbackState.Timestamp : playbackState.Timestamp.ToUniversalTime();
            var time = NodaTime.Instant.FromDateTimeUtc(tempTime);

            // The current system-clock instant is passed beside the stored timestamp, so the
            // parameter records both the target position and the moment the request was built.
            return new PlayParameter(playbackState.Speed, time, NodaTime.SystemClock.Instance.GetCurrentInstant(), DecoderOperation.TimePlay, 1.0);
        }

        // Reset is used when a cell is no longer associated with a device or archive.
        public static void ResetToEmptyCellInfo(this ISerCell cell)
        {
            cell.VideoRotation = 0;
            cell.CollaborativePlaybackState = null;
            cell.ContentType = CellContentType.None;
            cell.DataSourceID = null;
            cell.IsInSyncGroup = false;
            cell.PluginID = null;
            cell.PluginKey = null;
            cell.PluginState = null;
            cell.PreviousPtzState = null;
            cell.PreviousPtzStatus = (int)CameraPtzStatus.None;
            cell.RejoinSync = false;
            cell.SinglePlaybackState = null;
            cell.SyncPlaybackState = null;
            cell.IsInLinkedPtzMode = false;
        }

        /// <summary>
        /// Unlike ResetToEmptyCellInfo, this keeps ContentType, PluginID, PluginKey and
        /// PluginState. It points the cell at newDataSourceId and also forces
        /// StorageSource.CloudFirst and IsMuted = true.
        /// </summary>
        public static void ResetVideoInfo(this ISerCell cell, string newDataSourceId)
        {
            cell.VideoRotation = 0;
            cell.CollaborativePlaybackState = null;
            cell.DataSourceID = newDataSourceId;
            cell.IsInSyncGroup = false;
            cell.RejoinSync = false;

            cell.PreviousPtzState = null;
            cell.PreviousPtzStatus = (int)CameraPtzStatus.None;

            cell.SinglePlaybackState = null;
            cell.SyncPlaybackState = null;

            cell.DataStorageSource = StorageSource.CloudFirst;
            cell.IsMuted = true;
            cell.IsInLinkedPtzMode = false;
        }
    }
}
