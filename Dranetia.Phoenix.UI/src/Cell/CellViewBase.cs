/*
 * Forms the base view of a cell. It ties the cell view model to the surrounding window, tab
 * container and messenger token, hosts the window's shared call-up dialog while the cell is
 * selected, and turns double-clicks into a maximize request. Loaded gathers the parent details,
 * records this view as the view model's ParentDetail, and hosts or detaches the dialog; Unloaded
 * undoes each of these. Size and visibility changes pass the current width to the view model's
 * ParentCellViewSizeChangedCommand. A change of IsSelected hides the open dialog and then decides
 * again whether this cell hosts it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Phoenix.UI.View;
using System.Windows.Shell;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using System.Windows.Data;
using Panel = System.Windows.Controls.Panel;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;

namespace Dranetia.Phoenix.UI.Cell
{
    public class CellViewBase : UserControl, ICellParentDetail
    {
        /// <summary>
        /// ContentControl into which SetCellCallUpDialog places the TabWindow's dialog; while it is
        /// null, the cell never hosts the dialog.
        /// </summary>
        public static readonly DependencyProperty CellCallUpDialogContainerProperty =
            DependencyProperty.Register("CellCallUpDialogContainer", typeof (ContentControl), typeof (CellViewBase), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Defaults to true; every change calls SetCellCallUpDialog with forceClosed set.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof (bool), typeof (CellViewBase), new FrameworkPropertyMetadata(true, IsSelectedChanged));
		
		/// <summary>
		/// Defaults to true; while false, double-clicks never maximize the cell.
		/// </summary>
		public static readonly DependencyProperty CanGoFullScreenProperty =
            DependencyProperty.Register("CanGoFullScreen", typeof(bool), typeof(CellViewBase), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// View model that OnLoaded pointed back at this view, kept so OnUnloaded can clear that
        /// link even after DataContext has changed.
        /// </summary>
        private CellViewModelBase _loadedCellViewModel;
        /// <summary>
        /// Container whose content was last set to the shared dialog; OnUnloaded empties it.
        /// </summary>
        private ContentControl _loadedCellCallUpDialogContainer;

        public CellViewBase()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            DataContextChanged += CellViewBaseDataContextChanged;
            MouseDoubleClick += CellViewBaseMouseDoubleClick;
            SizeChanged += CellViewBaseSizeChanged;
            IsVisibleChanged += CellViewBase_IsVisibleChanged;

            // Assign an AutomationProperty for walking the VisualTree.
            // This assists advanced users who need to review areas of
            // concern. This can be removed if performance concerns arise.
            var automationName = new System.Windows.Data.Binding
            {
                Path = new PropertyPath("CellInfo.ContentType"),
                StringFormat = "CellViewBase_{0}"
            };

            this.SetBinding(AutomationProperties.NameProperty, automationName);
        }

        /// <summary>
        /// Only the change to visible sends the width, in addition to every SizeChanged.
        /// </summary>
        private void CellViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	    {
            if ((bool)e.NewValue)
            {
                CheckCellSize();
            }
	    }

	    private void CellViewBaseSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CheckCellSize();
        }

        /// <summary>
        /// Passes ActualWidth to the view model; does nothing when DataContext is not a
        /// CellViewModelBase.
        /// </summary>
        private void CheckCellSize()
        {
            (DataContext as CellViewModelBase)?.ParentCellViewSizeChangedCommand.Execute(ActualWidth);
        }

        /// <summary>
        /// Maximizes the cell unless full screen is disabled, the cell is in PTZ status, pixel
        /// search is on, or the click came from inside a CellHoverControlsView.
        /// </summary>
        private void CellViewBaseMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            var viewBase = (CellViewBase) sender;
            var cellViewModel = (CellViewModelBase)viewBase.DataContext;
            if (viewBase == null || cellViewModel == null)
            {
                return;
            }

            // Set before any of the checks below, so drag handling on this cell is held off for
            // 500 ms after every double-click, including ones that do not maximize.
            DragHelper.SetIgnoreDragUntilUtc(viewBase, DateTime.UtcNow.AddMilliseconds(500));

            // Can we go full screen?
            if (!CanGoFullScreen)
            {
                return;
            }

            if (cellViewModel.IsPtzStatus)
            {
                return;
            }

            // Don't pop out if we are in Pixel Search mode
            if ((cellViewModel as VideoCellViewModelBase)?.PixelSearchViewModel.IsEnabled == true)
            {
                return;
            }
            
            // We don't want to double-click-maximize on hover-parts, because you could have hover buttons
            // that do something else when you triple-click :((
            if (e.OriginalSource is DependencyObject dependencyObject && dependencyObject.FindVisualParent<CellHoverControlsView>() is { } )
            {
                return;
            }
            
            cellViewModel.MaximizeCellCommand.Execute(null);
        }

        /// <summary>
        /// Gathers the parent details before handing this view to the view model, so ParentWindow
        /// and ContainerViewModel are already set when the view model receives it.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitializeCellParentDetail();

            var viewModel = DataContext as CellViewModelBase;
            if (viewModel != null)
            {
                // For Windows to choose this cell to maximize, to it needs to be the owner of the detatched viewmodel.
                viewModel.ParentDetail = this;
                _loadedCellViewModel = viewModel;

                // This sets focus to the cell when it gets loaded for control view restore
                if (viewModel.IsSelected)
                {
                    SetKeyboardFocus();
                }
            }
            
	        // With forceClosed false, loading this cell does not hide the shared dialog; it only
	        // hosts or detaches it here.
	        SetCellCallUpDialog(false);
        }

        /// <summary>
        /// Before Loaded, OnLoaded gathers the details, so changes at that point are ignored.
        /// </summary>
        protected virtual void CellViewBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }

            InitializeCellParentDetail();
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_loadedCellViewModel != null)
            {
                // Make sure that we don't reset the ParentDetail if it has already been changed to a new instance
                if (_loadedCellViewModel.ParentDetail == this)
                {
                    _loadedCellViewModel.ParentDetail = null;
                }
                _loadedCellViewModel = null;
            }

            // Drops the cached parent details; the next Loaded gathers them again.
            _parentWindow = null;
            _containerViewModel = null;
            _parentWindowMessengerToken = null;

            // Emptying the container releases the shared dialog, which as a WPF element can be the
            // content of only one container at a time, so another cell can host it.
            if (_loadedCellCallUpDialogContainer != null)
            {
                _loadedCellCallUpDialogContainer.Content = null;
                _loadedCellCallUpDialogContainer = null;
            }
            
        }

        public void SetKeyboardFocus()
        {
            // This makes sure that if we got a keyboard focus somewhere unexpected that we still get focus back to the sticky-selected cell.
            var mainItemsControl = this.FindVisualParent<ItemsControl>();
            if (mainItemsControl == null)
            {
                return;
            }
            mainItemsControl.DispatcherFocus();
        }

        public ContentControl CellCallUpDialogContainer
        {
            get { return (ContentControl)GetValue(CellCallUpDialogContainerProperty); }
            set { SetValue(CellCallUpDialogContainerProperty, value); }
        }

        /// <summary>
        /// Hosts the TabWindow's single dialog in this cell's container when the cell is selected
        /// and the desire is UseSelected, or whenever the desire is WantsCellCallUpDialog; any
        /// other case empties the container. With forceClosed the dialog is hidden first. Nothing
        /// happens without a container or a TabWindow, and without a CellViewModelBase the hide
        /// still runs but the container is left unchanged.
        /// </summary>
        public virtual void SetCellCallUpDialog(bool forceClosed = false, CellCallUpDialogParentDesire cellCallUpDialogDesire = CellCallUpDialogParentDesire.UseSelected)
        {
            if (CellCallUpDialogContainer == null)
            {
                return;
            }

            // Runs through DispatcherWrapper on this control's Dispatcher at Send, the highest
            // dispatcher priority.
            DispatcherWrapper.Invoke(() =>
             {
                 var tabWindow = System.Windows.Window.GetWindow(this) as TabWindow;
                 if (tabWindow == null)
                 {
                     return;
                 }

                 if (forceClosed)
                 {
                     tabWindow.CellCallUpDialog.Hide();
                 }

                 var cellViewModel = DataContext as CellViewModelBase;
                 if (cellViewModel == null)
                 {
                     return;
                 }

                 if ((cellViewModel.IsSelected && cellCallUpDialogDesire == CellCallUpDialogParentDesire.UseSelected)
                     || cellCallUpDialogDesire == CellCallUpDialogParentDesire.WantsCellCallUpDialog)
                 {
                     // The view model also gets the dialog reference, and the container is
                     // remembered so OnUnloaded can release it.
                     cellViewModel.CellCallUpDialog = tabWindow.CellCallUpDialog;
                     CellCallUpDialogContainer.Content = tabWindow.CellCallUpDialog;
                     _loadedCellCallUpDialogContainer = CellCallUpDialogContainer;
                 }
                 else
                 {
                     CellCallUpDialogContainer.Content = null;
                 }
             }, Dispatcher, DispatcherPriority.Send, true);
            
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Hides the dialog on every selection change, whether the cell became selected or not,
        /// before hosting or detaching it again.
        /// </summary>
        private static void IsSelectedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var cellView = dependencyObject as CellViewBase;
            cellView?.SetCellCallUpDialog(true);
        }
		
        public bool CanGoFullScreen
        {
            get { return (bool)GetValue(CanGoFullScreenProperty); }
            set { SetValue(CanGoFullScreenProperty, value); }
        }

        #region ICellDetail

        /// <summary>
        /// Cached by InitializeCellParentDetail, cleared by OnUnloaded and exposed through the
        /// ICellParentDetail properties below.
        /// </summary>
        private Window _parentWindow;
        private object _parentWindowMessengerToken;

        private TabContainerViewModelBase _containerViewModel;

        public Window ParentWindow
        {
            get { return _parentWindow; }
        }

        public object ParentWindowMessengerToken
        {
            get { return _parentWindowMessengerToken; }
        }

        public TabContainerViewModelBase ContainerViewModel
        {
            get { return _containerViewModel; }
        }

        /// <summary>
        /// Finds the nearest Window ancestor and the view model of the first TabContainerViewBase
        /// inside it. When the cell is under neither a TabTabItemViewBase nor a RetrimTabView, it
        /// logs a warning and returns without reading the messenger token, though the window and
        /// container view model are already stored.
        /// </summary>
        private void InitializeCellParentDetail()
        {
            _parentWindow = this.FindVisualParent<Window>();
            var containerView = _parentWindow?.FindVisualChildren<TabContainerViewBase>().FirstOrDefault();
            if (containerView != null)
            {
                _containerViewModel = (TabContainerViewModelBase)containerView.DataContext;
            }

            if(this.FindVisualParent<TabTabItemViewBase>() == null && this.FindVisualParent<RetrimTabView>() == null)
            {
                Log.Warn("null parent tab");
                return;
            }
            

            // The token is read only from a window that implements IMessengerToken; otherwise the
            // field keeps its earlier value.
            if (_parentWindow is IMessengerToken)
            {
                _parentWindowMessengerToken = ((IMessengerToken)_parentWindow).MessengerToken;
            }
        }
        #endregion
    }

}
