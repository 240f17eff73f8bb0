/*
 * Code-behind for a grid of data sources. It adds localized column header strings to the control's
 * resources, stops double-clicks on column headers and left clicks on labels, and replaces the
 * device type column's sort with a two-key sort that uses name as the tie-breaker. While loaded,
 * it listens for cell-selected messages and scrolls the grid to the selected data source when the
 * navigation manager allows it. Registration in Loaded and `Unregister(this)` in Unloaded pair up,
 * so no message handler stays registered for this control after it unloads.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Tab.Messages;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// Interaction logic for SourceListView.xaml
    /// </summary>
    public partial class SourceListView : UserControl
    {
        /// <summary>
        /// Defaults to true when no value is set.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded", typeof(bool), typeof(SourceListView), new FrameworkPropertyMetadata(true));

        private const string NAME_COLUMN = "Name";
        private const string DEVICE_TYPE_COLUMN = "DeviceType";

        private readonly INavigationManager _navigationManager = CommonViewModelLocator.Resolve<INavigationManager>();

        /// <summary>
        /// A default `SortDescription` has an empty `PropertyName`, which the sorting handler
        /// treats as "no sort recorded yet".
        /// </summary>
        private SortDescription _nameColumnLatestSortDescription = default;
        private SortDescription _deviceTypeColumnLatestSortDescription = default;

        public SourceListView()
        {
            InitializeComponent();
            Resources.Add("SourceListColumnName", PhoenixStrings.SourceListColumnName);
            Resources.Add("SourceListColumnNumber", PhoenixStrings.SourceListColumnNumber);
        }

        public bool IsExpanded
        {
            get => (bool) GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private void SourceList_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // if sourcelist is empty, Run element is the original source
            if (e.OriginalSource.GetType() != typeof(Run))
            {
                // Get DataGridCell object that was double clicked on
                DependencyObject source = e.OriginalSource as DependencyObject;
                // Walks up the visual tree from the clicked element until it reaches a cell or a
                // column header, or runs out of parents and gets null.
                while (source != null && !(source is DataGridCell) && !(source is DataGridColumnHeader))
                {
                    source = VisualTreeHelper.GetParent(source);
                }

                // if source is a header and not null, it's a header click, handle event to prevent sorting the grid
                if (source != null && source is DataGridColumnHeader)
                {
                    // Marking the preview event handled stops the double-click from reaching the
                    // header, so the grid is not sorted.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Method to stop the mouse double click event on collapsable regions labels
        /// </summary>
        private void Label_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void SourceList_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // For the name column the grid's own sort still runs, because the event is not
            // handled. This branch only records the direction the column will move to: unsorted
            // becomes Ascending, Ascending becomes Descending, and Descending becomes Ascending.
            if(e.Column.SortMemberPath == NAME_COLUMN)
            {
                var direction = ListSortDirection.Ascending;
                if (e.Column.SortDirection != null)
                {
                    direction = (e.Column.SortDirection == ListSortDirection.Ascending)
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }

                _nameColumnLatestSortDescription = new SortDescription(NAME_COLUMN, direction);
                // Clears the device type record, so the next device type click takes its direction
                // from the column's shown state.
                _deviceTypeColumnLatestSortDescription = default;
            }
            else if (e.Column.SortMemberPath == DEVICE_TYPE_COLUMN)
            {
                // Handling the event suppresses the grid's built-in sort, so the sort set up below
                // is the only one applied.
                e.Handled = true;

                var column = e.Column;
                var direction = ListSortDirection.Ascending;
                // The direction toggles from the last recorded device type direction, or else from
                // the column's shown direction; with neither, it stays Ascending.
                if (!string.IsNullOrEmpty(_deviceTypeColumnLatestSortDescription.PropertyName))
                {
                    direction = (_deviceTypeColumnLatestSortDescription.Direction == ListSortDirection.Ascending)
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }
                else if (column.SortDirection != null)
                {
                    direction = (column.SortDirection == ListSortDirection.Ascending)
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }

                _deviceTypeColumnLatestSortDescription = new SortDescription(DEVICE_TYPE_COLUMN, direction);
                column.SortDirection = direction;

                // Device type is the primary key and name the secondary. For example, if name was
                // never sorted, the result is device type Descending, then name Ascending.
                SourceList.Items.SortDescriptions.Clear();

                SourceList.Items.SortDescriptions.Add(_deviceTypeColumnLatestSortDescription);
                if (!string.IsNullOrEmpty(_nameColumnLatestSortDescription.PropertyName))
                {
                    SourceList.Items.SortDescriptions.Add(_nameColumnLatestSortDescription);
                }
                else
                {
                    SourceList.Items.SortDescriptions.Add(new SortDescription(NAME_COLUMN, ListSortDirection.Ascending));
                }

                // Refreshes the view so the new sort descriptions take effect.
                this.SourceList.Items.Refresh();
            }
            else
            {
                // Sorting any other column drops the device type record but keeps the name record.
                _deviceTypeColumnLatestSortDescription = default;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Register<CellSelectedMessage>(this, CellSelectedMessageReceived);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister(this);
        }

        private void CellSelectedMessageReceived(CellSelectedMessage msg)
        {
            // Runs the handler through the control's dispatcher. The `IsLoaded` check ignores
            // messages that arrive after the control has unloaded.
            DispatcherWrapper.Invoke(() =>
            {
                if (!IsLoaded)
                {
                    return;
                }

                ISerDataSource selectedCellSerDataSource = msg.SelectedCellSerDataSource;

                // Scrolls only when the setting is enabled and the message carries a data source.
                if (_navigationManager.IsScrollToSelectedCameraEnabled && selectedCellSerDataSource != null)
                {
                    SourceList.ScrollIntoView(selectedCellSerDataSource);
                }
            }, Dispatcher, DispatcherPriority.Normal, true);
        }
    }
}
