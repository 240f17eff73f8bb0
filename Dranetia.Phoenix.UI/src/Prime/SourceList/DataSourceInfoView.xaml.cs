using CommonServiceLocator;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Prime.SourceList {
public partial class DataSourceInfoView {

        /// <summary>
        /// Resolved once through the service locator when the type is first used and shared by
        /// every instance.
        /// </summary>
        private static readonly IHoverContentPanelViewModelFactory _hoverContentPanelViewModelFactory =
            ServiceLocator.Current.GetInstance<IHoverContentPanelViewModelFactory>();

        private ToolTip _parentTooltip;

        private readonly ViewOverCellHelper _viewOverCellHelper;


        public DataSourceInfoView() {
            InitializeComponent();
            _viewOverCellHelper = new ViewOverCellHelper(this);

            DataContextChanged += DataSourceInfoView_DataContextChanged;
            Loaded += DataSourceInfoView_Loaded;
            Unloaded += DataSourceInfoView_Unloaded;
            PreviewMouseDoubleClick += DataSourceInfoView_PreviewMouseDoubleClick;
        }

        private void DataSourceInfoView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // MouseDoubleClick messes with showing hover content panel on double clicks
            e.Handled = true;
        }

        /// <summary>
        /// Hooks Opened and Closed only when hosted in a ToolTip; on reload into a new tooltip the
        /// old one's handlers are removed first so a stale tooltip cannot flip IsOpen.
        /// </summary>
        private void DataSourceInfoView_Loaded(object sender, RoutedEventArgs e) {
            _viewOverCellHelper.Setup();
            if (!(Parent is ToolTip parent)) {
                return;
            }

            // If datasourceInfoview is not being used in a tooltip then don't bother
            // trying to setup events to tell the parent
            if (_parentTooltip == parent) {
                return;
            }

            if (_parentTooltip != null) {
                _parentTooltip.Opened -= parentTooltip_Opened;
                _parentTooltip.Closed -= parentTooltip_Closed;
                _parentTooltip = null;
            }
            _parentTooltip = parent;
            _parentTooltip.Opened += parentTooltip_Opened;
            _parentTooltip.Closed += parentTooltip_Closed;
        }

        private void DataSourceInfoView_Unloaded(object sender, RoutedEventArgs e) {
            _viewOverCellHelper.Cleanup();
        }

        /// <summary>
        /// Stored as the DataContext of the root panel, not of this control, so setting it does not
        /// raise this control's DataContextChanged again.
        /// </summary>
        internal DataSourceInfoViewModel ViewModel {
            get { return root?.DataContext as DataSourceInfoViewModel; }
            set {
                var vm = root.DataContext as DataSourceInfoViewModel;
                if (value == vm) {
                    return;
                }

                // If we were tracking a VM that consistently creates/disposes a view, there
                // may be one last IsOpen set on the VM if the user closed the tooltip while this
                // view was not visible
                if(vm != null) { 
                    // The outgoing view model is marked closed because its tooltip may never
                    // report Closed once this view stops showing it.
                    vm.IsOpen = false;
                }

                root.DataContext = value;
            }
        }

        public DataSourceInfoHoverContentPanel ParentHoverContentPanel { get; internal set; }

        /// <summary>
        /// A null context leaves the current view model in place. An ISerDataSource gets a fresh
        /// view model from the factory; any other type throws.
        /// </summary>
        private void DataSourceInfoView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue == null) {
                return;
            }

            // New items are received from the camerafilterview as ISerDataSource and from
            // the DataSourceInfoHoverContentPanel sometimes as DataSourceInfoViewModel. Always
            // expect that the VM has been set so that the view creator can control properties
            // and hov that is persisted between data context changes.

            //Force creation of a new viewmodel. The parent will hold on to an existing one to manage it's lifetime.
            if (e.NewValue is ISerDataSource)
                ViewModel = _hoverContentPanelViewModelFactory.NewDataSourceInfoViewModel((ISerDataSource)e.NewValue, true, false);
            else if (e.NewValue is DataSourceInfoViewModel)
                ViewModel = e.NewValue as DataSourceInfoViewModel;
            else if (!(e.NewValue is DataSourceInfoViewModel)) {
                throw new ArgumentException(
                    "DataContext must be a ISerDataSource or DataSourceInfoViewModel.");
            }
        }

        private void parentTooltip_Opened(object sender, RoutedEventArgs e) {
            if (ViewModel != null) {
                ViewModel.IsOpen = true;
            }
        }

        private void parentTooltip_Closed(object sender, RoutedEventArgs e) {
            if (ViewModel != null) {
                ViewModel.IsOpen = false;
            }
        }

        private void TextBox_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            var tb = sender as TextBox;
            if (tb == null || tb.ContextMenu == null) {
                return;
            }
            tb.ContextMenu.PlacementTarget = tb;
            tb.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Focusable is turned on here so the text can be selected for copying on double click.
        /// </summary>
        private void TextBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            (sender as TextBox).Focusable = true;
            (sender as TextBox).SelectAll();
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e) {
            CursorHelper.OverrideCursor(Cursors.Hand);
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e) {
            CursorHelper.OverrideCursor(Cursors.Arrow);
        }
    }
}
