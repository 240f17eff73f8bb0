/*
 * Hosts one exported-video cell: it attaches to the ExportCellViewModel found in its DataContext,
 * hands that model the overlay panel, and passes mouse input to the model's Ptz handler along with
 * the current layout size. When the model reports a loaded file, the cell runs CellSelectedCommand
 * if the cell is not yet selected and takes keyboard focus; every mouse-up also runs that command.
 * Setting IsMaximized moves the cell out of the Border that held it at first load and into
 * MaximizeCellBorder, and hides UnmaximizedCellsContainer. Clearing it reverses both steps, so
 * these borders must be set before the flag changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Components.Buttons;
using Dranetia.Phoenix.ExportPlayer.Controls.Vxd;
using Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Size = System.Windows.Size;

namespace Dranetia.Phoenix.ExportPlayer.Views
{
    /// <summary>
    /// Interaction logic for ExportVideoCellView.xaml
    /// </summary>
    public partial class ExportVideoCellView
    {
        #region Dependency Properties

        /// <summary>
        /// Receives the cell while IsMaximized is true; IsMaximizedChanged uses it directly, so it
        /// must be set before IsMaximized changes.
        /// </summary>
        public static DependencyProperty MaximizeCellBorderProperty = DependencyProperty.Register(
            "MaximizeCellBorder", typeof(Border), typeof(ExportVideoCellView));

        public Border MaximizeCellBorder
        {
            get => (Border)GetValue(MaximizeCellBorderProperty);
            set => SetValue(MaximizeCellBorderProperty, value);
        }

        /// <summary>
        /// Hidden while this cell is maximized and made visible again when IsMaximized turns false.
        /// </summary>
        public static DependencyProperty UnmaximizedCellsContainerProperty = DependencyProperty.Register(
            "UnmaximizedCellsContainer", typeof(Border), typeof(ExportVideoCellView));

        public Border UnmaximizedCellsContainer
        {
            get => (Border)GetValue(UnmaximizedCellsContainerProperty);
            set => SetValue(UnmaximizedCellsContainerProperty, value);
        }

        /// <summary>
        /// IsMaximizedChanged runs only when the value actually changes, so setting true twice does
        /// not move the cell twice.
        /// </summary>
        public static DependencyProperty IsMaximizedProperty = DependencyProperty.Register(
            "IsMaximized",
            typeof(bool),
            typeof(ExportVideoCellView),
            new FrameworkPropertyMetadata(IsMaximizedChanged));

        public bool IsMaximized
        {
            get => (bool)GetValue(IsMaximizedProperty);
            set => SetValue(IsMaximizedProperty, value);
        }

        public static readonly DependencyProperty DisableCellMessagesProperty = DependencyProperty.Register(
       "DisableCellMessages",
       typeof(bool),
       typeof(ExportVideoCellView),
       new PropertyMetadata(false));

        public bool DisableCellMessages
        {
            get { return (bool)GetValue(DisableCellMessagesProperty); }
            set { SetValue(DisableCellMessagesProperty, value); }
        }


        /// <summary>
        /// Executed with the cell's view model on every mouse-up, and when a file finishes loading
        /// in a cell that is not yet selected.
        /// </summary>
        public static readonly DependencyProperty CellSelectedCommandProperty = DependencyProperty.Register(
            "CellSelectedCommand",
            typeof(ICommand),
            typeof(ExportVideoCellView),
            new PropertyMetadata(null));

        public ICommand CellSelectedCommand
        {
            get => (ICommand)GetValue(CellSelectedCommandProperty);
            set => SetValue(CellSelectedCommandProperty, value);
        }

        private ExportCellViewModel ViewModel { get; set; }

        /// <summary>
        /// Null until a view model is attached; in that case the mouse handlers below do nothing.
        /// </summary>
        private ICanPtz Ptz => ViewModel?.Ptz;

        /// <summary>
        /// The Border that held the cell at its first Loaded; un-maximizing puts the cell back into
        /// it.
        /// </summary>
        private Border ParentBorder { get; set; }

        #endregion

        public ExportVideoCellView()
        {
            InitializeComponent();

            SubscribeToEvents();

            Focusable = true;
            Loaded += ExportVideoCellView_Loaded;
        }

        /// <summary>
        /// Runs on every DataContextChanged and every Loaded. A DataContext that is not an
        /// ExportCellViewModel leaves the current model attached. Unhooking the old model first
        /// keeps a repeated Loaded with the same model from adding a second PropertyChanged
        /// handler.
        /// </summary>
        private void UpdateDataContext()
        {
            if (!(DataContext is ExportCellViewModel cellViewModel))
                return;

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            ViewModel = cellViewModel;
            ViewModel.VxdOverlayPanel = vxdOverlayPanel;
            
            vxdOverlayPanel.DataContext = cellViewModel;

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Invoke runs the handling on this view's dispatcher thread, so the model may raise
            // PropertyChanged from another thread.
            Dispatcher.Invoke(() =>
            {
                if (e.PropertyName.Equals(nameof(ExportCellViewModel.IsExistingRecording)))
                {
                    vxdOverlayPanel.IsHidden = !ViewModel.IsExistingRecording;
                }
                else if (e.PropertyName.Equals(nameof(ExportCellViewModel.IsFileLoaded)))
                {
                    if (DataContext is ExportCellViewModel viewModel)
                    {
                        if (viewModel.IsFileLoaded)
                        {
                            // Running the command only for an unselected cell avoids selecting the
                            // same cell again when its file loads.
                            if (!viewModel.IsSelected)
                            {
                                CellSelectedCommand?.Execute(viewModel);
                            }
                            Keyboard.Focus(this);
                        }
                    }
                }
            });
        }

        private void SubscribeToEvents()
        {
            IsVisibleChanged += (s, e) =>
            {
                //all overlays will be hidden when cell is not visible.
                vxdOverlayPanel.IsHidden = !(bool)e.NewValue;
            };

            DataContextChanged += (s, e) => UpdateDataContext();
            Loaded += (s, e) => UpdateDataContext();

            // Each handler passes layoutRoot's size at the moment of the event together with the
            // event arguments.
            MouseWheel += (s, e) => Ptz?.OnMouseWheel(layoutRoot.GetSize(), e);
            MouseLeftButtonDown += (s, e) => Ptz?.OnMouseLeftButtonDown(layoutRoot.GetSize(), e);
            MouseLeftButtonUp += (s, e) => Ptz?.OnMouseLeftButtonUp(layoutRoot.GetSize(), e);
            MouseMove += (s, e) => Ptz?.OnMouseMove(layoutRoot.GetSize(), e);
            MouseDoubleClick += (s, e) => Ptz?.OnMouseDoubleClick(layoutRoot.GetSize(), e);
            MouseDown += (s, e) =>
            {
                //This is here to allow us to get focus on our video cell when clicked so that PTZ keys
                //are recognized
                Keyboard.Focus(this);
            };

            MouseUp += (sender, args) =>
            {
                // The command receives null when DataContext is not an ExportCellViewModel.
                CellSelectedCommand?.Execute(DataContext as ExportCellViewModel);
            };
        }

        private static void IsMaximizedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var videoCell = (ExportVideoCellView)d;

            if ((bool)e.NewValue)
            {
                // The cell is detached from its old Border first, because a WPF element can have
                // only one logical parent and cannot be made another Border's child while still
                // attached.
                videoCell.ParentBorder.Child = null;

                videoCell.MaximizeCellBorder.Child = videoCell;
                videoCell.MaximizeCellBorder.DataContext = videoCell.DataContext;

                videoCell.UnmaximizedCellsContainer.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // The maximize border is emptied before the cell goes back to its original Border,
                // for the same single-parent reason.
                videoCell.MaximizeCellBorder.DataContext = null;

                videoCell.MaximizeCellBorder.Child = null;
                videoCell.ParentBorder.Child = videoCell;

                videoCell.UnmaximizedCellsContainer.Visibility = System.Windows.Visibility.Visible;
            }

        }

        private void ExportVideoCellView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Keyboard.Focus(this);

            // Only the first Loaded records the parent. A later Loaded, for example after the cell
            // is moved into MaximizeCellBorder, keeps the original Border so that un-maximizing
            // returns the cell there. The cast throws if the parent is not a Border.
            if (ParentBorder != null)
                return;

            ParentBorder = (Border)Parent;
        }
    }
}
