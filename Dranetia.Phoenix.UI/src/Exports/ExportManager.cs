/*
 * Holds the three export sub-managers, each built in the constructor from the injected services,
 * together with a helper for export clip data. The base class receives the security manager and
 * null. On logoff the base handling runs first and then the helper is cleared. The permission
 * check is passed on to the Serenity export sub-manager.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportManager : SeManagerBase
    {
        private readonly UpdateExportClipSerDataHelper _updateExportClipSerDataHelper;

        public ExportManager(ISecurityManager securityManager, IBookmarkManager bookmarkManager, 
            IClipManager clipManager, IDispatcher dispatcher, IFileIO fileIO) : base(securityManager, null)
        {
            // The helper is handed this manager itself, so it can only be created once the
            // instance exists.
            _updateExportClipSerDataHelper = new UpdateExportClipSerDataHelper(this);

            ExportSerenityManager = new ExportSerenityManager(securityManager, bookmarkManager, clipManager, dispatcher);
            ExportDownloadManager = new ExportDownloadManager(securityManager, fileIO);
            ExportStreamingManager = new ExportStreamingManager(securityManager, fileIO);
        }

        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            base.OnUserLoggedOff(msg);
            // Clears the helper so nothing it holds carries over into the next login.
            _updateExportClipSerDataHelper.Clear();
        }

        public ExportSerenityManager ExportSerenityManager { get; set; }
        public ExportDownloadManager ExportDownloadManager { get; set; }
        public ExportStreamingManager ExportStreamingManager { get; set; }

        internal async Task<bool> CheckHasAddExportPermission(string systemId)
        {
            // The sub-manager properties have public setters and may be set to null, so a missing
            // manager reports no permission instead of throwing.
            if (ExportSerenityManager == null)
            {
                return false;
            }

            return await ExportSerenityManager.CheckHasAddExportPermission(systemId);
        }
    }
}
