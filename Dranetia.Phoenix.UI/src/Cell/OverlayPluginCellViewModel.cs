/*
 * Shows a plugin layered over a video cell and marks the cell content as an overlay plugin.
 * Loading runs the base video content first, then loads the plugin through PluginViewModel with
 * the ID, key and state stored in the cell info. The camera name and date stamp stay hidden until
 * the video has loaded and are hidden again on unload. Closing goes through the shutdown manager.
 */
namespace Dranetia.Phoenix.UI.Cell
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Dranetia.Phoenix.Common;
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.UI.Cell.Plugin;
    using Dranetia.Phoenix.UI.Cell.Util;
    using Dranetia.Phoenix.UI.Tab;
    using Dranetia.Phoenix.UI.Util.Shutdown;
    using Dranetia.Phoenix.UI.ViewModel;
    using Dranetia.Serenity.Interfaces.Custom;

    public class OverlayPluginCellViewModel : VideoCellViewModelBase, ICanToggleFullScreen, IHaveEscapeKeyHandler
    {
        #region members

        private readonly Common.Threading.IDispatcher _dispatcher;
        private readonly IShutdownManager _shutdownManager;

        #endregion

        #region constructor
        public OverlayPluginCellViewModel(ViewModelContext viewModelContext, VideoCellEnvironment videoCellEnvironment)
            : base(viewModelContext, videoCellEnvironment)
        {
            this._dispatcher = videoCellEnvironment.Dispatcher;

            this._cellInfo.ContentType = CellContentType.OverlayPlugin;

            this.ShowCameraNameAndDateStamp = false;
            this.IsLoading = false;
            this._shutdownManager = videoCellEnvironment.ShutdownManager;
        }

        /// <summary>
        /// Plugin details are cleared from the cell info only when the plugin view model reports no
        /// shutdown in progress; the close request goes to the shutdown manager in every case.
        /// </summary>
        protected override void ExecuteCloseCommand()
        {
            if (this.PluginViewModel.ShutdownStatus == PhxShutdownStatus.None)
            {
                this._cellInfo.PluginKey = null;
                this._cellInfo.PluginState = null;
                this._cellInfo.PluginID = null;
                this._cellInfo.ContentType = CellContentType.None;
            }

            this._shutdownManager.RequestClose(this);
        }
        #endregion

        #region overrides
        /// <summary>
        /// The base video content finishes loading before the plugin load starts; only after both
        /// are HasPlugin listeners and the video-change handler notified.
        /// </summary>
        protected internal override async Task LoadCellContentAsyncInternal(CancellationToken cancelToken)
        {
            Log.Debug("Loading overlay plugin cell content.");

            await base.LoadCellContentAsyncInternal(cancelToken);

            await this.PluginViewModel.LoadPluginAsync(
                this._cellInfo.PluginID, this._cellInfo.PluginKey, this._cellInfo.PluginState, this.ElementCreationMonitor, this.TucsonController);

            this.NotifyPropertyChanged("HasPlugin");

            this.OnVideoCellChange();
        }

        /// <summary>
        /// The plugin is told the video was removed before the base unload runs, and a full unload
        /// also invokes SecondaryAction with true before handing over to the base.
        /// </summary>
        protected internal override Task<Func<Task>> UnloadCellContentAsyncInternal(bool unloadAll)
        {
            Log.Debug("Unloading overlay plugin cell content.");

            this.ShowCameraNameAndDateStamp = false;

            this.PluginViewModel.OnVideoRemoved();

            if (unloadAll)
            {
                this.SecondaryAction.Invoke(true);
            }

            return base.UnloadCellContentAsyncInternal(unloadAll);
        }

        protected override async Task OnVideoLoaded(CancellationToken thisSequenceToken)
        {
            await base.OnVideoLoaded(thisSequenceToken);

            this.ShowCameraNameAndDateStamp = true;
        }

        public override void Cleanup()
        {
            // OnBeforeCleanup runs before the base cleanup.
            OnBeforeCleanup();

            Log.Debug("Clean up the plugin cell.");
            base.Cleanup();
        }
        #endregion
    }
}
