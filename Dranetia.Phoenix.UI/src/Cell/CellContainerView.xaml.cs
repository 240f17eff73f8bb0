using System.Windows;
using Dranetia.Phoenix.Common.Components.CustomTabControl;
using Dranetia.Phoenix.Common.Extensions;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Maps;
using Dranetia.Phoenix.UI.Tab;
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Interaction logic for CellContainerView.xaml
    /// </summary>
    public partial class CellContainerView :  ICleanup
    {
        private readonly CellViewProvider _cellViewProvider = new CellViewProvider();
        private int _selectedTab;
        private Window _parentWindow;
        private ICustomTabControl _tabControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public CellContainerView()
        {
            InitializeComponent();
            // Start with empty view.
            Content = _cellViewProvider.GetCellView(typeof(EmptyCellViewModel));

            DataContextChanged += CellContainerView_DataContextChanged;
            Loaded += CellContainerView_Loaded;
            Unloaded += CellContainerView_Unloaded;
        }

        private void CellContainerView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only a disconnected DataContext means the container was removed for good; other
            // unloads can reload later.
            if (DataContext == System.Windows.Data.BindingOperations.DisconnectedSource)
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Cleanup
        /// </summary>
        public void Cleanup()
        {
            UnsubscribeFromEvents();
            _parentWindow = null;
            _tabControl = null;

            // Dropping Content releases the cell view, so a later reuse picks a new one from the
            // next DataContext change.
            Content = null;
        }

        private void CellContainerView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first keeps repeated Loaded events from attaching handlers twice.
            UnsubscribeFromEvents();
            SubscribeToEvents();
        }

        private void TabControlTabChanged(object sender, RoutedEventArgs e)
        {
            // SelectedTabChanged can fire without an index change; only a real switch tears the
            // cell down.
            if (_tabControl == null || _selectedTab == _tabControl.SelectedIndex)
            {
                return;
            }

            _selectedTab = _tabControl.SelectedIndex;

            // The selected tab changed and all the cells of the previous tab will be removed
            Cleanup();
        }

        private void parentWindow_Closed(object sender, System.EventArgs e)
        {
            Cleanup();
        }

        private void CellContainerView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Make sure we choose the view that matches the concrete VM type
            UIElement view = DataContext == null ? _cellViewProvider.DefaultView : _cellViewProvider.GetCellView(DataContext.GetType());

            // Set the ParentDetail the cell base uses
            if (view is CellViewBase cellContainer && DataContext is CellViewModelBase cellVM
                && cellContainer.IsLoaded)
            {
                cellVM.ParentDetail = cellContainer;
            }

            // Does the view of the type we want already exist?
            if (Content?.GetType() != view.GetType())
            {
                // No, we need a new one.
                Content = view;
            }
        }

        private void SubscribeToEvents()
        {
            _parentWindow = Window.GetWindow(this);

            // Hook into parent window closing, so we can prevent memory leak by unsubscribing
            if (_parentWindow != null)
            {
                // Removing before adding keeps a single handler on the window and tab control
                // across reloads.
                _parentWindow.Closed -= parentWindow_Closed;
                _parentWindow.Closed += parentWindow_Closed;
            }

            _tabControl = this.FindVisualParent<ICustomTabControl>();
            if (_tabControl != null)
            {
                _tabControl.SelectedTabChanged -= TabControlTabChanged;
                _tabControl.SelectedTabChanged += TabControlTabChanged;
                // Records the current index so the first change notification compares against it.
                _selectedTab = _tabControl.SelectedIndex;
            }
        }

        private void UnsubscribeFromEvents()
        {
            if (_parentWindow != null)
            {
                _parentWindow.Closed -= parentWindow_Closed;
            }

            if (_tabControl != null)
            {
                _tabControl.SelectedTabChanged -= TabControlTabChanged;
            }
        }
    }

}
