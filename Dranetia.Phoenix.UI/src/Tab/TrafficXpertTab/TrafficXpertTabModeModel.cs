using System.Runtime.Serialization;
using Dranetia.Phoenix.UI.Tab.TabMode;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab
{
    /// <summary>
    /// A TabMode is a view in a tab that can be switched to and from in the tab header bar.
    /// It is treated like a mode of operation, or a sort of "mini-workspace" within a Tab.
    /// </summary>
    [DataContract]
    public class TrafficXpertTabModeModel : NormalTabModeModel
    {
        #region Data fields
        /// <summary>
        /// All display options are on by default, and both time settings default to 5 minutes,
        /// which is the first entry in each choice list.
        /// </summary>
        private bool _showPedestrianCounters = true;
        private bool _showVehicleCounters = true;
        private bool _showObjectBoundaries = true;
        private int _viewLastMinutes = 5;
        private int _autoResetMinutes = 5;

        /// <summary>
        /// Whether to show pedestrian counters.
        /// </summary>
        [DataMember]
        public bool ShowPedestrianCounters
        {
            get => _showPedestrianCounters;

            set => Set(ref _showPedestrianCounters, value);
        }

        /// <summary>
        /// Whether to show vehicle counters.
        /// </summary>
        [DataMember]
        public bool ShowVehicleCounters
        {
            get => _showVehicleCounters;

            set  {
                    // Written out in full but works like Set: it notifies only when the value
                    // really changes.
                    if (_showVehicleCounters != value)
                    {
                        _showVehicleCounters = value;
                        NotifyPropertyChanged();
                    }
                }
        }

        /// <summary>
        /// Whether to show overlays.
        /// </summary>
        [DataMember]
        public bool ShowObjectBoundaries
        {
            get => _showObjectBoundaries;

            set => Set(ref _showObjectBoundaries, value);
        }

        /// <summary>
        /// The last minutes of events to view.
        /// </summary>
        [DataMember]
        public int ViewLastMinutes
        {
            get => _viewLastMinutes;

            set => Set(ref _viewLastMinutes, value);
        }

        /// <summary>
        /// The amount of time in minutes which counters are automatically reset.
        /// </summary>
        [DataMember]
        public int AutoResetMinutes
        {
            get => _autoResetMinutes;

            set => Set(ref _autoResetMinutes, value);
        }
        #endregion Data fields

        public override bool IsSidePanelVisible => true;

        /// <summary>
        /// Copies settings from this tab mode instance to the specified tab mode instance.
        /// </summary>
        /// <param name="tabMode"></param>
        public override void CopyTo(TabModeModel tabMode)
        {
            // The base settings are copied first. The traffic settings are copied only when the
            // target is also a TrafficXpertTabModeModel, and other targets get just the base part.
            base.CopyTo(tabMode);

            var type = tabMode as TrafficXpertTabModeModel;

            if (type != null)
            {
                type.ShowPedestrianCounters = ShowPedestrianCounters;
                type.ShowVehicleCounters = ShowVehicleCounters;
                type.ShowObjectBoundaries = ShowObjectBoundaries;
                type.ViewLastMinutes = ViewLastMinutes;
                type.AutoResetMinutes = AutoResetMinutes;
            }
        }
    }
}
