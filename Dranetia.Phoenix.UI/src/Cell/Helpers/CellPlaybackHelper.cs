/*
 * Answers playback questions for one video cell by checking the cell's sync and single playback
 * managers and, for permission, the security manager's system record for the cell's source. Sync
 * membership decides which manager is used. When the cell belongs to an enabled sync group, the
 * sync manager and the group's data sources are used; otherwise the cell's own playback manager
 * and its single source are used. Playback counts as active when the chosen manager exists and is
 * not in LIVE mode.
 */
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellPlaybackHelper : ICellPlaybackHelper
    {
        private readonly ISecurityManager _securityManager;

        public CellPlaybackHelper(VideoCellViewModelBase videoCellViewModel, ISecurityManager securityManager)
        {
            _securityManager = securityManager;
            VideoCellViewModel = videoCellViewModel;
        }

        public bool HasPlaybackPermission()
        {
            // The source must be recorded and the user must have playback rights on its system.
            return VideoCellViewModel.DataSource != null && VideoCellViewModel.DataSource.Recorded
                && (_securityManager.Repository.GetSystem(VideoCellViewModel.DataSource.SystemId)?.HasPlaybackPermission ?? false);
        }

        public bool HasSyncPlaybackTriggered()
        {
            // if cell is member of an enabled sync group return true
            var ret = false;

            if (null != VideoCellViewModel.SyncPlaybackManager
                && VideoCellViewModel.SyncPlaybackManager.IsSyncModeEnabled
                && VideoCellViewModel.SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(VideoCellViewModel))
            {
                ret = true;
            }

            return ret;
        }

        public bool IsSyncPlaybackActive()
        {
            var ret = false;

            // Example: a cell in an enabled sync group whose sync manager is LIVE gets false here.
            // It also gets false from IsSinglePlaybackActive, even if its own PlaybackManager is
            // not LIVE, so IsPlaybackMode is false.
            if (HasSyncPlaybackTriggered()
                && VideoCellViewModel.SyncPlaybackManager.CurrentVcrMode != VcrMode.LIVE)
            {
                ret = true;
            }

            return ret;
        }

        public bool IsSinglePlaybackActive()
        {
            var ret = false;

            // Applies only outside a sync group, so for the same state this and
            // IsSyncPlaybackActive cannot both be true.
            if (!HasSyncPlaybackTriggered()
                && VideoCellViewModel.PlaybackManager != null
                && VideoCellViewModel.PlaybackManager.CurrentVcrMode != VcrMode.LIVE)
            {
                ret = true;
            }

            return ret;
        }

        public bool IsPlaybackMode()
        {
            return IsSinglePlaybackActive() || IsSyncPlaybackActive();
        }

        public IPlaybackManager GetCurrentPlaybackManager()
        {
            // Can return null when the cell is outside a sync group and has no PlaybackManager.
            return HasSyncPlaybackTriggered() ? VideoCellViewModel.SyncPlaybackManager : VideoCellViewModel.PlaybackManager;
        }

        public List<ISerDataSource> GetCurrentPlaybackGroup()
        {
            // In the sync branch, OfType drops group members that are not VideoCellViewModelBase.
            // The single-cell branch adds the source even when it is null, so that list always has
            // exactly one element.
            List<ISerDataSource> groupList = new List<ISerDataSource>();

            if (HasSyncPlaybackTriggered())
            {
                // return all cells in sync group
                groupList = VideoCellViewModel.SyncPlaybackManager.SyncPlaybackGroup.OfType<VideoCellViewModelBase>()
                    .Select(v => v.DataSource)
                    .ToList();
            }
            else
            {
                // return the single cell
                groupList.Add(VideoCellViewModel.DataSource);
            }

            return groupList;
        }

        public VideoCellViewModelBase VideoCellViewModel { get; }
    }
}
