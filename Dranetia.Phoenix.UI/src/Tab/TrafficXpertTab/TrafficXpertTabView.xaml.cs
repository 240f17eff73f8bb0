/*
 * After loading its markup, the view passes the base class the named elements for the cell list,
 * the header bar, the header placeholders and the maximized-cell border.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Shared.Util;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab
{
    /// <summary>
    /// Interaction logic for TrafficXpertTabView.xaml
    /// </summary>
    public partial class TrafficXpertTabView
    {
        public TrafficXpertTabView()
        {
            InitializeComponent();
        }

        protected override ItemsControl TabCells => tabCells;

        protected override FrameworkElement TabHeaderBar => tabHeaderBar;

        /// <summary>
        /// The placeholder lives inside the slide-down header panel, so it is reached through that
        /// panel's field.
        /// </summary>
        protected override FrameworkElement SlideDownHeaderPlaceholder => slideDownHeaderPanel.slideDownHeaderPlaceholder;

        protected override FrameworkElement FixedHeaderPlaceholder => fixedHeaderPlaceholder;

        protected override Border MaximizedCellBorder => maximizedCellBorder;
    }
}
