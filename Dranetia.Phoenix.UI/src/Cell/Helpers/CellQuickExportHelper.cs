/*
 * Connects a video cell's ExportCommand to quick export. Both the execute and can-execute paths
 * read the VxToolbox value as the second element of the command's object-array parameter. The
 * can-execute path also requires export permission and a clip at the reference time. The execute
 * path passes that value, the reference time and a one-item list holding the cell's data source to
 * QuickExportHelper. The reference time is the scrubber's right-click position, or the current
 * local time when the cell has no playback manager or scrubber.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Exports.Messages;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.WindowManager;
using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{

    /// <summary>
    /// This class helps handle the QuickExport command of the VideoCellViewModelBase for 'VxToolbox' types 
    /// This is very similar to the BookmarkHelper 
    /// </summary>
    public class CellQuickExportHelper
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly ISecurityManager _securityManager;
        private readonly IDispatcher _dispatcher;

        public VideoCellViewModelBase VideoCellViewModel { get; }

        public CellQuickExportHelper(VideoCellViewModelBase videoCellViewModel,
            IGlobalWindowManager globalWindowManager,
            ISecurityManager securityManager,
            IDispatcher dispatcher)
        {
            _globalWindowManager = globalWindowManager;
            _securityManager = securityManager;
            _dispatcher = dispatcher;

            VideoCellViewModel = videoCellViewModel;
            // The constructor replaces whatever ExportCommand the cell had, so the command is only
            // wired up once this helper has been created.
            VideoCellViewModel.ExportCommand = new RelayCommand<object>(ExecuteQuickExportCommand,
                CanExecuteQuickExportCommand);
        }

        /// <summary>
        /// This function executes 'quick export' with the type of VxToolbox chosen from the context menu.  
        /// </summary>
        internal void ExecuteQuickExportCommand(object parameter)
        {
            // parameter should be "VxToolbox"
            object[] parameters = (object[])parameter;
            // A null parameter yields a null value here and the method returns; a parameter that
            // is not an object array makes the cast throw.
            string vxToolboxValue = (string)parameters?.Get(1);
            if (string.IsNullOrEmpty(vxToolboxValue))
            {
                Log.Debug($"CommandParameter is invalid.");
                return;
            }
            // The export window comes from the cell's parent detail, and the export covers only
            // this cell's data source.
            QuickExportHelper.ExecuteQuickExportFromContextMenu(_globalWindowManager, VideoCellViewModel.ParentDetail.ParentWindow, _securityManager, _dispatcher, vxToolboxValue, GetReferenceTime(), new List<Serenity.Interfaces.ISerDataSource> { VideoCellViewModel.DataSource });
        }

        internal bool CanExecuteQuickExportCommand(object parameter)
        {
            // Checked before the parameter, so a cell without export permission is disabled
            // whatever the parameter holds.
            if (!VideoCellViewModel.HasExportPermission) return false;

            object[] parameters = (object[])parameter;
            string vxToolboxValue = (string)parameters?.Get(1);
            if (string.IsNullOrEmpty(vxToolboxValue))
            {
                Log.Debug($"CommandParameter is invalid.");
                return false;
            }

            DateTime correctedTime = GetReferenceTime();

            // Without a playback manager the comparison with true gives false, so the command is
            // disabled.
            return VideoCellViewModel.PlaybackManager?.GetClipExistsAtPosition(correctedTime) == true;

        }

        private DateTime GetReferenceTime()
        {
            // The default is local time, used when the cell has no playback manager or scrubber.
            DateTime correctedTime = DateTime.Now;
            if (VideoCellViewModel.PlaybackManager != null && VideoCellViewModel.PlaybackManager.ScrubberViewModel != null)
            {
                // A right-click on the scrubber makes its time the reference for both enabling and
                // running the export.
                correctedTime = VideoCellViewModel.PlaybackManager.ScrubberViewModel.TimeOnMouseRightClickPosition;
            }

            return correctedTime;
        }
    }
}
