using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services;
using Dranetia.Phoenix.UI.Util;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Alerts
{
    public partial class AlertsView 
    {
        public AlertsView()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Provides a way to get the ViewModel for this view.
        /// </summary>
        public AlertsViewModel ViewModel
        {
            get
            {
                return DataContext as AlertsViewModel;
            }
        }

        /// <summary>
        /// Provides a way to get to get the ViewModel's view mode
        /// </summary>
        public AlertsViewMode ViewMode
        {
            get
            {
                // ViewMode throws if DataContext is not an AlertsViewModel, unlike
                // IsEventViewerPluginAvailable, which falls back to false.
                return ViewModel.ViewMode;
            }

            set
            {
                // Setting the mode rebuilds the view model's filtered alert view unless the mouse
                // is over a collapsed banner that is showing an active alert.
                ViewModel.ViewMode = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the EventViewer Plugin is active.
        /// </summary>
        public bool IsEventViewerPluginAvailable
        {
            get
            {
                // This returns false while DataContext is still null or of another type, so
                // bindings can evaluate before the view model is attached.
                return ViewModel?.IsEventViewerPluginAvailable ?? false;
            }
        }

        public string ExpandAlertsBannerWindowButtonTooltip
        {
            get
            {
                return PhoenixStrings.ExpandAlertsBannerWindowButtonTooltip;
            }
        }

        public string CollapseAlertsBannerWindowButtonTooltip
        {
            get
            {
                return PhoenixStrings.CollapseAlertsBannerWindowButtonTooltip;
            }
        }
        #endregion

    }
}
