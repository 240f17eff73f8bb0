/*
 * Shows a cell's camera or data source name, center-trimmed to fit beside three icons, inside a
 * hover panel that builds a data source info view when its hover content opens and tears it down
 * when it closes. Load, visibility, size and label changes all lead to HandleChildrenPlacement,
 * which reveals the panel only once the control is loaded and has a label; unloading or hiding
 * clears the text and collapses the panel. Keyboard navigation arrives through
 * BindingToWatchChanged, which opens the hover content and registers this instance with the shared
 * tooltip manager under one static key. CloseTooltip and ClearTooltipInTooltipManager release that
 * key only while this instance still holds it.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Phoenix.UI.Util;
using CommonServiceLocator;

namespace Dranetia.Phoenix.UI.Cell
{
    public partial class CellCameraNameLabel : IBindingWatcherCallback, ITooltip
    {
        /// <summary>
        /// Generated once per process and shared by every instance, so all labels compete for the
        /// same single slot in the tooltip manager.
        /// </summary>
        public static readonly string KEYBOARD_NAV_OPENED_TOOLTIP_INSTANCE_KEY = Guid.NewGuid().ToString();
        /// <summary>
        /// Each change re-runs placement with setVisible true, so setting a label on a loaded
        /// control both trims the text and shows the panel.
        /// </summary>
        public static readonly DependencyProperty CellCameraInfoLabelProperty =
            DependencyProperty.Register("CellCameraInfoLabel", typeof(string), typeof(CellCameraNameLabel),
                new FrameworkPropertyMetadata(OnCellCameraInfoLabelChanged));
        private readonly ITooltipManager _tooltipManager = ServiceLocator.Current.GetInstance<ITooltipManager>();
        private readonly string _debugId = Guid.NewGuid().ToString();

        private static IHoverContentPanelViewModelFactory HoverContentPanelViewModelFactory
            => ServiceLocator.Current.GetInstance<IHoverContentPanelViewModelFactory>();

        public CellCameraNameLabel()
        {
            InitializeComponent();
            Loaded += CellCameraNameLabel_Loaded;
            Unloaded += CellCameraNameLabel_Unloaded;
            SizeChanged += CellCameraNameLabel_SizeChanged;
            IsVisibleChanged += CellCameraNameLabel_IsVisibleChanged;
            hoverContentPanel.HoverContentIsVisibleChanged += hoverContentPanel_HoverContentIsVisibleChanged;
            // Starts with empty text and a collapsed panel; the panel appears only through
            // HandleChildrenPlacement after loading, once a label is set.
            ClearAndHideLabel();
        }

        private void ClearAndHideLabel()
        {
            hoverContentPanel.Visibility = Visibility.Collapsed;
            dataSourceNameTextBlock.Text = string.Empty;
        }

        private void CellCameraNameLabel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible)
            {
                ClearAndHideLabel();
                return;
            }
            HandleChildrenPlacement(true);
        }

        private void CellCameraNameLabel_Loaded(object sender, RoutedEventArgs e)
        {
            HandleChildrenPlacement(true);
        }

        private void CellCameraNameLabel_Unloaded(object sender, RoutedEventArgs e)
        {
            ClearAndHideLabel();
            // Unloading also closes any open hover content and frees the shared tooltip key if
            // this instance holds it.
            CloseTooltip();
        }

        private void CellCameraNameLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HandleChildrenPlacement(false);
        }

        private void hoverContentPanel_HoverContentIsVisibleChanged(object sender, EventArgs e)
        {
            // The info view is built only when hover content opens and a data source exists;
            // closing, or opening without a data source, takes the teardown branch.
            if (hoverContentPanel.IsHoverContentVisible && ViewModel?.DataSource != null)
            {
                // If the view still exists from an earlier opening, it is reused together with its
                // view model.
                if (DataSourceInfoView == null)
                {
                    DataSourceInfoView = new DataSourceInfoView();
                    DataSourceInfoView.DataContext =
                        HoverContentPanelViewModelFactory.NewDataSourceInfoViewModel(ViewModel.DataSource, true, true);
                }
                DataSourceInfoViewModel.IsOpen = true;
            }
            else
            {
                if (DataSourceInfoViewModel != null)
                {
                    // The view model is captured first because DataSourceInfoViewModel reads it
                    // through the view's DataContext, which is cleared below; Cleanup then runs on
                    // the captured instance after the view is detached from the panel.
                    DataSourceInfoViewModel dataSourceInfoViewModel = DataSourceInfoViewModel;
                    DataSourceInfoView.DataContext = null;
                    DataSourceInfoView.ViewModel = null;
                    DataSourceInfoView = null;
                    dataSourceInfoViewModel.Cleanup();
                }

                ClearTooltipInTooltipManager();
            }
        }

        private VideoCellViewModelBase ViewModel => DataContext as VideoCellViewModelBase;

        /// <summary>
        /// SizeChanged passes false, so resizing only re-trims and resizes the text and never
        /// reveals a collapsed panel.
        /// </summary>
        private void HandleChildrenPlacement(bool setVisible)
        {
            if (!IsLoaded)
            {
                ClearAndHideLabel();
                return;
            }

            // With a null label nothing is trimmed or resized, and the panel keeps whatever
            // visibility it had.
            if (CellCameraInfoLabel != null)
            {
                // For example, a width of 200 with icons taking 20, 0 and 24 including margins
                // leaves 156 for the trimmed name.
                var labelSpace = ActualWidth - reducedQualityIcon.ActualWidthWithMargins() -
                                 downgradedQualityIcon.ActualWidthWithMargins() -
                                 remoteCameraIcon.ActualWidthWithMargins();
                var textResult = dataSourceNameTextBlock.CenterTrimText(CellCameraInfoLabel, labelSpace);
                dataSourceNameTextBlock.Width = textResult.Width + 2; // Allow some overflow
                if (setVisible && !hoverContentPanel.IsVisible)
                {
                    hoverContentPanel.Visibility = Visibility.Visible;
                }   
            }
        }

        private static void OnCellCameraInfoLabelChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            var view = (CellCameraNameLabel) source;
            view.HandleChildrenPlacement(true);
        }

        public string CellCameraInfoLabel
        {
            get => (string) GetValue(CellCameraInfoLabelProperty);
            set => SetValue(CellCameraInfoLabelProperty, value);
        }

        private DataSourceInfoView DataSourceInfoView
        {
            get => hoverContentPanel.HoverContent as DataSourceInfoView;
            set => hoverContentPanel.HoverContent = value;
        }

        private DataSourceInfoViewModel DataSourceInfoViewModel => DataSourceInfoView?.DataContext as DataSourceInfoViewModel;

        /// <summary>
        /// Only bool values act. True toggles the hover content: if it is closed it is opened and
        /// this label claims the shared key, otherwise it is closed. False always closes it.
        /// </summary>
        public void BindingToWatchChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    if (!hoverContentPanel.IsHoverContentVisible)
                    {
                        // Whatever tooltip currently holds the shared key, which may belong to
                        // another label, is closed before this label opens its own content and
                        // claims the key.
                        _tooltipManager.CloseTooltip(KEYBOARD_NAV_OPENED_TOOLTIP_INSTANCE_KEY);
                        hoverContentPanel.IsHoverContentVisible = true;
                        _tooltipManager.SetTooltip(KEYBOARD_NAV_OPENED_TOOLTIP_INSTANCE_KEY, this);
                    }
                    else
                    {
                        CloseTooltip();
                    }
                }
                else
                {
                    CloseTooltip();
                }
            } 
        }

        /// <summary>
        /// Returns true only when hover content was actually open; the key is released either way,
        /// provided this instance owns it.
        /// </summary>
        public bool CloseTooltip()
        {
            var closed = false;
            if (hoverContentPanel.IsHoverContentVisible)
            {
                hoverContentPanel.IsHoverContentVisible = false;
                closed = true;
            }
            ClearTooltipInTooltipManager();
            return closed;
        }

        private void ClearTooltipInTooltipManager()
        {
            // The identity check keeps one label from clearing a registration made by another
            // label.
            if (_tooltipManager.GetTooltip(KEYBOARD_NAV_OPENED_TOOLTIP_INSTANCE_KEY) == this)
            {
                _tooltipManager.ClearTooltip(KEYBOARD_NAV_OPENED_TOOLTIP_INSTANCE_KEY);
            }
        }
    }
}
