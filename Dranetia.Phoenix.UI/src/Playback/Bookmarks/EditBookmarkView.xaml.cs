/*
 * Code-behind for the view that edits or deletes a bookmark over a video cell. It creates a
 * ViewOverCellHelper, sets it up on Loaded and cleans it up on Unloaded. On load and on every data
 * context change it moves keyboard focus, and it swallows double-clicks.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Playback.Bookmarks
{
    /// <summary>
    /// Interaction logic for EditBookmarkView.xaml
    /// </summary>
    public partial class EditBookmarkView
    {
        /// <summary>
        /// Created in the constructor with this view. Setup and Cleanup are paired to the Loaded
        /// and Unloaded events.
        /// </summary>
        private readonly ViewOverCellHelper _viewOverCellHelper;

        public EditBookmarkView()
        {
            InitializeComponent();
            _viewOverCellHelper = new ViewOverCellHelper(this);
            UpdateCaretAlignment();
        }

        [ExcludeFromCodeCoverage]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _viewOverCellHelper.Setup();
            SetFocus();
        }

        [ExcludeFromCodeCoverage]
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _viewOverCellHelper.Cleanup();
        }

        [ExcludeFromCodeCoverage]
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetFocus();
        }

        /// <summary>
        /// A data context that is not an IEditBookmarkView, or has no EditBookmark, counts as not
        /// deleting, so the title box gets focus with its text selected. Focus is posted at
        /// ContextIdle priority, which runs after higher-priority dispatcher work such as layout
        /// and binding.
        /// </summary>
        private void SetFocus()
        {
            // Move focus to delete view if deleting, edit view otherwise
            IEditBookmarkView viewModel = DataContext as IEditBookmarkView;
            if (viewModel?.EditBookmark?.IsDeleting ?? false)
            {
                DispatchHelper.DispatchIfNeededAsync(this, () => cancelButton.Focus(),
                    System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
            else
            {
                DispatchHelper.DispatchIfNeededAsync(this, () =>
                    {
                        titleTextBox.Focus();
                        titleTextBox.SelectAll();
                    }, 
                    System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        public void UpdateCaretAlignment(bool isPlacementTop = true)
        {
        }

        [ExcludeFromCodeCoverage]
        private void UserControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Eat double-click events to prevent ViewOverCell.ViewDoubleClicked, which would prematurely
            // close the bookmark view.
            e.Handled = true;
        }
    }
}
