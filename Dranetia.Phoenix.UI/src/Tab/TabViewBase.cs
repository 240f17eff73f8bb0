using System;
using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.DataTypes.CollabTab;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tab.Navigation;
using Dranetia.Phoenix.UI.View;
using Dranetia.Phoenix.UI.Core.Commands;
using Dranetia.Phoenix.UI.Tab.ViewModel;

namespace Dranetia.Phoenix.UI.Tab
{
    /// <summary>
    /// Base view for a tab grid. It keeps keyboard focus on the cell container, and moves the
    /// header bar between two placeholders when full-screen mode toggles.
    /// </summary>
    public abstract class TabViewBase : TabTabItemViewBase
    {
        /// <summary>
        ///     Container that holds <see cref="ItemsControl" /> elements
        /// </summary>
        protected abstract ItemsControl TabCells { get; }

        /// <summary>
        ///     Header bar that holds tabs and add ticker buttons
        /// </summary>
        protected abstract FrameworkElement TabHeaderBar { get; }

        /// <summary>
        ///     defined in the layout.
        ///     Contains an empty border whre header content has been moved to.
        /// </summary>
        protected abstract FrameworkElement SlideDownHeaderPlaceholder { get; }

        /// <summary>
        ///     defined in the layout.
        ///     Contains an empty border whre header content has been moved to.
        /// </summary>
        protected abstract FrameworkElement FixedHeaderPlaceholder { get; }

        /// <summary>
        ///     defined in the layout.
        ///     Draws a border around maximized cell
        /// </summary>
        protected abstract Border MaximizedCellBorder { get; }

        public TabViewBase()
        {
            DataContextChanged += TabView_DataContextChanged;
        }

        /// <summary>
        ///     Reads the internal IsExtendedKey flag of the key event.
        /// </summary>
        /// <returns></returns>
        private bool IsExtendedKey(object sender, KeyEventArgs e)
        {
            // Reads a non-public WPF property through reflection; this throws if the member is not
            // present in the running framework.
            return (bool)typeof(KeyEventArgs).InvokeMember("IsExtendedKey",
                System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.GetProperty, null, e,
                null);
        }

        /// <summary>
        ///     if the cell view models of the tab change,
        ///     refocus on the tab cells so in case they
        ///     lose focus, we don't lose the ability
        ///     to retrieve focus with keyboard shortcuts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void TabView_DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Unhook from the old view model first, so a replaced tab neither keeps this view
            // alive nor triggers its handlers.
            if (e.OldValue is TabViewModel oldTabViewModel)
            {
                oldTabViewModel.ObservableCellViewModels.CollectionChanged -= CellViewModelsChanged;
                oldTabViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            if (e.NewValue is TabViewModel newTabViewModel)
            {
                newTabViewModel.ObservableCellViewModels.CollectionChanged += CellViewModelsChanged;
                // Key bindings are attached for the new view model only; nothing here removes the
                // ones bound for the old one.
                KeyBindingCommandUtil.BindAll(newTabViewModel, this);
                newTabViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }

            //refocus on tab cells so case if they
            //lost focus we don't lose the ability
            //to retrieve focus with keyboard shortcuts
            Keyboard.Focus(TabCells);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(TabViewModel.CellMaximizedInfo)))
            {
                ShowHideMaximizedCell(TabCells, MaximizedCellBorder);
            }
        }

        /// <summary>
        ///     if a new cell was added to the tab,
        ///     refocus on the tab cells so case if they
        ///     lost focus we don't lose the ability
        ///     to retrieve focus with keyboard shortcuts
        ///     Add maximized border to last model added, if any.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">cell added args</param>
        public void CellViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Focus is taken only while this window is in the foreground, so changes in a
                // background window do not steal focus from the active one.
                if (Win32.IsForegroundWindow(this.FindParent<Window>()))
                {
                    // Focus is deferred through the dispatcher so it lands after the container has
                    // generated its new cells.
                    DispatcherWrapper.InvokeAsync(() => { return Keyboard.Focus(TabCells); }, Dispatcher);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, because a lost focus attempt must not break a change
                // to the collection.
                Log.DebugException(ex);
            }
        }

        protected void TabCells_MouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            //if the user double-clicks on the cell layout panel, focus on the tab
            if (mouseButtonEventArgs.ClickCount == 2)
            {
                // A double click moves focus to the tab itself and skips cell selection.
                Keyboard.Focus(this);
                return;
            }

            var hitTestResult = VisualTreeHelper.HitTest(TabCells,
                mouseButtonEventArgs.GetPosition(TabCells));

            if (hitTestResult == null)
            {
                return;
            }

            // Walks up from the visual that was hit, stopping at TabCells, to the nearest
            // enclosing cell view.
            var cellView = hitTestResult.VisualHit.FindAncestor<DependencyObject>(
                                            parent => Equals(parent, TabCells),
                                            child => child is CellViewBase) as
                           CellViewBase;

            if (cellView == null)
            {
                return;
            }

            var cellViewModel = (CellViewModelBase)cellView.DataContext;

            // Focus goes to the container on every click on a cell, even when that cell is already
            // selected.
            Keyboard.Focus(TabCells);

            if (cellViewModel.IsSelected)
            {
                return;
            }

            var index = cellViewModel.CellDefinition.Index;
            var tabViewModel = (TabViewModel)DataContext;

            _navigationManager.SelectCell(index, tabViewModel);
        }

        /// <summary>
        ///     Catch notifications about shared collaboration tabs and forward to the view model
        /// </summary>
        /// <remarks>
        ///     Only the tabs in the SDT will receive these notifications because their view receives
        ///     all <see cref="CollabTabChangedArgs" />, while all the other views are filtered.
        /// </remarks>
        protected void TabView_OnCollabTabChanged(object sender, CollabTabChangedArgs e)
        {
            // The exact type is compared, so subclasses of TabViewModel are ignored as well.
            if (DataContext == null || DataContext.GetType() != typeof(TabViewModel))
            {
                return;
            }

            ((TabViewModel)DataContext).ProcessSendCollabTabNotification();
        }

        /// <summary>
        ///     When "IsFullScreenTabMode" gets set, toggle the tab header between two placeholders in the layout.
        ///     There are two placeholder layout frameworkElements defined in the layout.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">propertyName and new Value</param>
        public void IsFullScreenTabModePropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //if true, move header content to a slide down
            if (e.NewValue is bool)
            {
                // A value that is not a bool leaves the header where it is.
                if ((bool)e.NewValue)
                {
                    MoveHeaderBarTo(SlideDownHeaderPlaceholder);
                }
                else
                {
                    MoveHeaderBarTo(FixedHeaderPlaceholder);
                }
            }
        }

        /// <summary>
        ///     Moves the header bar from one placeholder in the layout to the next.
        /// </summary>
        /// <param name="placeholder">the place holder where the header content should go</param>
        private void MoveHeaderBarTo(FrameworkElement placeholder)
        {
            // A move happens only if the header is not already under the target, which avoids
            // detaching and reattaching it for no change.
            if (TabHeaderBar.Parent != placeholder)
            {
                var currentParent = TabHeaderBar.Parent;
                // The header must be detached from its old parent before AddChild, since an
                // element can have only one logical parent.
                currentParent?.RemoveChild(TabHeaderBar);
                placeholder.AddChild(TabHeaderBar);
            }
        }

        private readonly INavigationManager _navigationManager = CommonViewModelLocator.Resolve<INavigationManager>();
    }
}
