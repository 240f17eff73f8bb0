/*
 * Code-behind for the tags dialog, working with a TagsWindowViewModel taken from the DataContext.
 * On a tab change it hides the confirmation and feedback, moves the single shared message panel
 * into the selected tab's placeholder, and starts that tab's loads. The Loaded and Unloaded
 * handlers keep the view model's IsViewLoaded flag in step with the window.
 */
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tags
{
    public partial class TagsWindow : HighVisibilityDialog
    {
        public TagsWindow()
        {
            InitializeComponent();

            // A ContextMenu is not part of the window's visual tree, so it is given the window's
            // name scope to let element names inside it resolve.
            NameScope.SetNameScope(this.manageTagsDataGrid.ContextMenu, NameScope.GetNameScope(this)); 
        }

        private void MultiselectDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
        }


        private async void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as the data grid, so only
            // events whose source is a TabControl are handled.
            if (e.Source is TabControl)
            {
                try
                {
                    TabControl tabControl = e.Source as TabControl;

                    this.ViewModel.IsConfirmationMessageVisible = false;

                    this.ViewModel.IsFeedbackVisible = false;

                    this.PlaceConfirmationMessagePanel();

                    // Index 1 reloads the manage tags data; index 2 loads folder tags and data
                    // sources; other tabs load nothing.
                    if (tabControl.SelectedIndex == 1)
                    {
                        await this.ViewModel.Load(true);
                    }
                    else if (tabControl.SelectedIndex == 2)
                    {
                        this.ViewModel.FolderTagsViewModel.LoadAllDataSourcesNotInAFolder(true);
                        // Non-folder tags load without being awaited, while data sources in a
                        // folder are requested only after all folder tags finish loading.
                        this.ViewModel.FolderTagsViewModel.LoadNonFolderTags(true).RunAsync();
                        await this.ViewModel.FolderTagsViewModel.LoadAllFolderTags();
                        this.ViewModel.FolderTagsViewModel.LoadAllDataSourcesInAFolder(true);
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures in any load are only logged at debug level and are not shown.
                    Log.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// Places the confirmation message panel.
        /// </summary>
        private bool PlaceConfirmationMessagePanel()
        {
            Panel tagsPanel = null;

            if (this.selectedCamerasTabItem.IsSelected)
            {
                tagsPanel = this.selectedCameraConfirmationMessagePlaceholder;
            }
            else if (this.manageTagsTabItem.IsSelected)
            {
                tagsPanel = this.manageTagsConfirmationMessagePlaceholder;
            }

            // Nothing moves when neither the selected cameras tab nor the manage tags tab is
            // selected.
            if (tagsPanel != null)
            {
                Panel parentPanel = this.messagePanel.Parent as Panel;

                if (parentPanel != null)
                {
                    // The panel is already in place, so it returns false and leaves the expanders
                    // as they are.
                    if (parentPanel == tagsPanel)
                    {
                        return false;
                    }

                    // A WPF element can have only one parent panel, so it must leave the old one
                    // before Children.Add.
                    parentPanel.Children.Remove(this.messagePanel);
                }

                // Expanders are collapsed at once, and only when loaded, so the moved panel starts
                // closed.
                if (this.clearTagsConfirmationExpander.IsLoaded)
                {
                    this.clearTagsConfirmationExpander.CollapseImmediately();
                }

                if (this.feedbackExpander.IsLoaded)
                {
                    this.feedbackExpander.CollapseImmediately();
                }

                tagsPanel.Children.Add(this.messagePanel);

                return true;
            }

            return false;
        }

        private TagsWindowViewModel ViewModel
        {
            get
            {
                return this.DataContext as TagsWindowViewModel;
            }
        }

        private void ThemedWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.IsViewLoaded = true;
            }
        }
        
        private void ThemedWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.IsViewLoaded = false;
            }
        }
    }
}
