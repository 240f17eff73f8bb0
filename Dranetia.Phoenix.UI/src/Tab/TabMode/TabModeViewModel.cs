using System.ComponentModel;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Base class for the view model associated with each type of tab (normal, sequence, alarm sequence, etc...).
    /// </summary>
    public abstract class TabModeViewModel : Dranetia.Phoenix.UI.ViewModel.SeViewModelBase
    {
        private readonly ISecurityManager _securityManager;
        protected readonly ISchedulerFactory _schedulerFactory;

        private TabModeModel _tabMode;

        /// <summary>
        /// Indicates whether grid cell group id should be restored on tab load. By default, this is true. 
        /// </summary>
        public virtual bool RestoreCellsOnLoad { get; } = true;

        public TabModeViewModel(ISecurityManager securityManager, ISchedulerFactory schedulerFactory, TabModeModel tabMode, TabViewModel parentTabViewModel)
        {
            _securityManager = securityManager;
            _schedulerFactory = schedulerFactory;
            // This runs the virtual OnTabModeChanged before any subclass constructor body runs,
            // and before ParentTabViewModel is assigned, so overrides see those values unset.
            this.TabMode = tabMode;
            this.ParentTabViewModel = parentTabViewModel;
        }

        /// <summary>
        /// Gets the associated tab mode.
        /// </summary>
        public virtual TabModeModel TabMode
        { 
            get
            {
                return _tabMode;
            }
            internal set
            {
                // Captured before Set replaces the field, so the old model can be unsubscribed.
                TabModeModel oldTabMode = _tabMode;

                if (this.Set(ref _tabMode, value, false))
                {
                    OnTabModeChanged(oldTabMode, _tabMode);
                }

            }
        }

        /// <summary>
        /// Called when the TabMode is changed.
        /// </summary>
        /// <param name="oldTabMode"></param>
        /// <param name="newTabMode"></param>
        protected virtual void OnTabModeChanged(TabModeModel oldTabMode, TabModeModel newTabMode)
        {
            // Unsubscribing stops a replaced model from driving this view model, and stops that
            // model from holding a reference to it.
            if (oldTabMode != null)
            {
                oldTabMode.PropertyChanged -= TabMode_PropertyChanged;
            }

            if (newTabMode != null)
            {
                newTabMode.PropertyChanged += TabMode_PropertyChanged;
            }
        }

        private void TabMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnTabModePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Called when a property on the <see cref="TabMode"/> is changed.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnTabModePropertyChanged(string propertyName)
        {
        }

        /// <summary>
        /// Gets the securityManager.
        /// </summary>
        protected ISecurityManager SecurityManager
        {
            get
            {
                return _securityManager;
            }
        }

        /// <summary>
        /// Gets the associated tab view model.
        /// </summary>
        public TabViewModel ParentTabViewModel { get; }

        /// <summary>
        /// Gets the scheduler factory.
        /// </summary>
        public ISchedulerFactory SchedulerFactory
        {
            get { return _schedulerFactory; }
        }

        /// <summary>
        /// Gets whether the tab is currently locked.
        /// </summary>
        public virtual bool IsLocked
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Called when a tab is first loaded.
        /// </summary>
        /// <remarks>
        /// The default implementation returns a completed task. Subclasses that perform actions should override this.
        /// </remarks>
        /// <returns></returns>
        public virtual Task LoadTabModeAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when a tab is unloaded.
        /// </summary>
        /// <remarks>
        /// The default implementation returns a completed task. Subclasses that perform actions should override this.
        /// </remarks>
        public virtual Task UnloadTabModeAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when a data source is dragged onto the tab and needs to be handled by the tab (i.e. collab).
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="serDataSource"></param>
        /// <remarks>
        /// The default (base) implementation does nothing. Only certain tab modes need to handle this.
        /// </remarks>
        /// <returns>True if the dataSource was handled, otherwise false.</returns>
        internal virtual bool HandleDataSource(CellViewModelBase cell, ISerDataSource serDataSource)
        {
            // Returning false tells the caller the data source was not handled here.
            return false;
        }

        /// <summary>
        /// Called when a playback user action is to be executed on a cell's player. 
        /// </summary>
        /// <returns>True if the action can continue to be performed by the caller, otherwise false if the action was handled.</returns>
        internal virtual bool OnPerformingUserPlaybackAction(CellViewModelBase cell, UserPlaybackAction action)
        {
            // Returning true lets the caller go on to perform the action itself.
            return true;
        }

        /// <summary>
        /// Called when the tab reloaded with a new layout. This is for the current mode, not for the tab currently.
        /// </summary>
        internal virtual void OnTabReloaded()
        {
        }
    }
}
