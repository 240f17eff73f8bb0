/*
 * Shows a data-source info view inside a hover panel, built when the panel's content becomes
 * visible and torn down when it hides. OnInitialized hooks the visibility and data-context events.
 * The visibility handler pulls an ISerDataSource out of one of four data-context types, asks the
 * factory for a view model, and stores the view as HoverContent. The private view and view-model
 * properties read back through HoverContent and its DataContext, so clearing HoverContent marks
 * the view as gone. The panel is enabled only while it has a data context, and setting
 * AutoClosePanel to true closes its popup.
 */
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces;
using System;
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class DataSourceInfoHoverContentPanel : HoverContentPanel
    {
        /// <summary>
        /// Defaults to false, and changes go to AutoClosePanelPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty AutoClosePanelProperty = DependencyProperty.Register("AutoClosePanel", typeof (bool),
                typeof (HoverContentPanel), new FrameworkPropertyMetadata(false, AutoClosePanelPropertyChanged));

        /// <summary>
        /// Resolved from the service locator on every access rather than cached.
        /// </summary>
        private static IHoverContentPanelViewModelFactory Factory => CommonServiceLocator.ServiceLocator.Current.GetInstance<IHoverContentPanelViewModelFactory>();

        #region Constructors

        static DataSourceInfoHoverContentPanel()
        {
            // Points the default style key at this type, so a style keyed to this class is picked
            // up instead of the base panel's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (DataSourceInfoHoverContentPanel),
            new FrameworkPropertyMetadata(typeof(DataSourceInfoHoverContentPanel)));
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Triggered when HoverContent is loaded.
        /// </summary>
        protected override void HoverContentPanel_Loaded(object sender, RoutedEventArgs e)
        {
            base.HoverContentPanel_Loaded(sender, e);

            // Sets the enabled state once at load; the DataContextChanged handler keeps it in step
            // afterwards.
            IsEnabled = (DataContext != null);
        }

        private void DataSourceInfoHoverContentPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IsEnabled = (DataContext != null);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Both handlers are attached after base initialization, once per instance.
            HoverContentIsVisibleChanged += DataSourceInfoHoverContentPanel_HoverContentIsVisibleChanged;
            DataContextChanged += DataSourceInfoHoverContentPanel_DataContextChanged;
        }

        #endregion

        private void DataSourceInfoHoverContentPanel_HoverContentIsVisibleChanged(object sender, EventArgs e)
        {
            //is the content panel expanded
            if (IsHoverContentVisible)
            {
                // A view that already exists is reused and only reopened below.
                if (DataSourceInfoView == null)
                {
                    DataSourceInfoView = new DataSourceInfoView();

                    ISerDataSource dataSource = null;

                    // The checks run in order and the first matching type wins; any other context
                    // leaves dataSource null.
                    if (DataContext is ISerDataSource)
                    {
                        dataSource = DataContext as ISerDataSource;
                    }
                    else if (DataContext is VideoCellViewModel)
                    {
                        dataSource = (DataContext as VideoCellViewModel).DataSource;
                    }
                    else if (DataContext is IxmeriaDataSourceModel)
                    {
                        dataSource = (DataContext as IxmeriaDataSourceModel).SerDataSource;
                    }
                    else if (DataContext is DataSourceTreeNodeModel)
                    {
                        dataSource = (DataContext as DataSourceTreeNodeModel).DataSource;
                    }

                    if (dataSource == null)
                    {
                        // The created view is dropped without a data context, so no view model
                        // is opened and the next open builds it again.
                        DataSourceInfoView = null;
                        return;
                    }

                    DataSourceInfoView.DataContext = Factory.NewDataSourceInfoViewModel(dataSource, true, false);
                    DataSourceInfoView.ParentHoverContentPanel = this;
                }

                // The getter returns null when the view's DataContext is not a
                // DataSourceInfoViewModel, and then IsOpen is left untouched.
                if (DataSourceInfoViewModel != null)
                {
                    DataSourceInfoViewModel.IsOpen = true;
                }
            }
            else
            {
                if (DataSourceInfoViewModel != null)
                {
                    // The view model is captured first because the getter reads it through the
                    // view's DataContext, which the next lines clear.
                    DataSourceInfoViewModel infoViewModel = DataSourceInfoViewModel;

                    DataSourceInfoView.DataContext = null;
                    DataSourceInfoView.ViewModel = null;
                    DataSourceInfoView = null;
                    // Cleanup runs only after the view is detached, so the view no longer refers
                    // to the view model being cleaned up.
                    infoViewModel.Cleanup();
                }
            }
        }

        private DataSourceInfoView DataSourceInfoView
        {
            // Returns null when HoverContent is empty or holds another type of content.
            get { return HoverContent as DataSourceInfoView; }
            set { HoverContent = value; }
        }

        private DataSourceInfoViewModel DataSourceInfoViewModel
        {
            get
            {
                if (DataSourceInfoView != null)
                {
                    return DataSourceInfoView.DataContext as DataSourceInfoViewModel;
                }

                return null;
            }
        }

        #region Overridden Dependency Property

        private static void AutoClosePanelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true acts; setting the property back to false does nothing.
            if (((bool)e.NewValue))
            {
                HoverContentPanel hoverContentPanel;
                hoverContentPanel = d as HoverContentPanel;

                if (hoverContentPanel != null)
                {
                    hoverContentPanel.ClosePopupCommand.Execute(null);
                }
            }
        }

        public bool AutoClosePanel
        {
            get { return (bool)GetValue(AutoClosePanelProperty); }
            set { SetValue(AutoClosePanelProperty, value); }
        }
        
        #endregion
    }
}
