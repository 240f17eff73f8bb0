using System.Runtime.Serialization;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// Base class for tab models.
    /// </summary>
    [DataContract]
    [KnownType(typeof(NormalTabModeModel))]
    [KnownType(typeof(SequenceTabModeModel))]
    [KnownType(typeof(CollabTabModeModel))]
    [KnownType(typeof(InvestigationTabModeModel))]
    [KnownType(typeof(AlarmSequenceTabModeModel))]
    [KnownType(typeof(TrafficXpertTab.TrafficXpertTabModeModel))]
    public abstract class TabModeModel: SeObservableObject
    {
        private int _tabModeID;


        /// <summary>
        /// The integer identifier for the tab mode.
        /// </summary>
        /// <remarks>
        /// This is a serialized field and also serves the purpose of connecting the plugin to its parent mode, when necessary.
        /// </remarks>
        [DataMember]
        public int TabModeID
        {
            get { return _tabModeID; }
            // Unlike the other properties, this setter raises no change notification.
            set { _tabModeID = value; }
        }

        private bool _isSidePanelExpanded = true;

        /// <summary>
        /// Gets or sets whether the side panel is expanded.
        /// </summary>
        [DataMember]
        public virtual bool IsSidePanelExpanded
        {
            get { return _isSidePanelExpanded; }
            set { Set(ref _isSidePanelExpanded, value); }
        }

        /// <summary>
        /// Is SidePanel Visible. Value is false when Side Panel is Hidden and true when visible.
        /// </summary>
        public abstract bool IsSidePanelVisible { get; }

        /// <summary>
        /// Gets the tab mode type. This is the enum version of typeof(this).
        /// </summary>
        public abstract TabModeType TabModeType { get; }

        /// <summary>
        /// Property indicating whether ZIndex is manually set (true) or automatically determined (false).
        /// </summary>
        public bool IsManualZIndexEnabled { get; protected set; }

        protected TabModeModel()
        {
        }

        /// <summary>
        /// Copies the configuration settings from this tab mode to another.
        /// </summary>
        /// <param name="tabMode"></param>
        public virtual void CopyTo(TabModeModel tabMode)
        {
            if (tabMode != null)
            {
                // Subclasses call this first, then copy their own settings.
                tabMode.TabModeID = this.TabModeID;
                tabMode.IsSidePanelExpanded = this.IsSidePanelExpanded;
                tabMode.IsManualZIndexEnabled = this.IsManualZIndexEnabled;
            }
        }

        internal static bool PluginsAllowed(System.Type type)
        {
            // Exact type comparison, so only these two types are excluded and their subclasses are
            // allowed.
            return type != typeof (SequenceTabModeModel) && type != typeof (AlarmSequenceTabModeModel);
        }
    }
}
