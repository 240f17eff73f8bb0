using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.UI.Playback.Clips;
using Dranetia.Phoenix.UI.Playback.Managers;

namespace Dranetia.Phoenix.UI.Exports
{
    /// <summary>
    /// Interaction logic for ExportPlaylistView.xaml
    /// </summary>
    public partial class ExportPlaylistView : UserControl
    {
        private RetrimArrowAdorner _retrimArrowAdorner;

        public ExportPlaylistView()
        {
            // Subscribed before InitializeComponent so a DataContext set during initialization is
            // still handled.
            DataContextChanged += ExportPlaylistView_DataContextChanged;
            InitializeComponent();

            // Context menus sit outside the visual tree, so they get this control's name scope to
            // resolve its named elements.
            NameScope.SetNameScope(gearButton.DropDownContextMenu, NameScope.GetNameScope(this));
            NameScope.SetNameScope(clipsListView.ContextMenu, NameScope.GetNameScope(this));

            Loaded += ExportPlaylistView_Loaded;
            Unloaded += ExportPlaylistView_Unloaded;
            SizeChanged += ExportPlaylistView_SizeChanged;
        }

        private void ExportPlaylistView_Loaded(object sender, RoutedEventArgs e)
        {
            // When we remove from the playlist, we lose our source, so we need to rebind it
            var runs = clipCountTextBlock.Inlines.ToList();
            clipCountTextBlock.Inlines.Clear();
            clipCountTextBlock.Inlines.AddRange(runs);

            if (ViewModel != null)
            {
                ViewModel.IsEnabled = true;
            }
        }

        private void ExportPlaylistView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.IsEnabled = false;
            }
        }

        private void ExportPlaylistView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateRetrimListBoxItem(true);
        }

        private void ExportPlaylistView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribe old View Model if needed
            if (e.OldValue is ExportViewModel oldViewModel)
            {
                // Unsubscribes and disables the old view model so it no longer drives this view.
                oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                oldViewModel.IsEnabled = false;
            }

            // Subscribe to new View Model if needed
            if (e.NewValue is ExportViewModel viewModel)
            {
                // Removes the handler before adding it so that assigning the same view model again
                // does not subscribe twice.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                viewModel.ExportPlaylistView = this;
                // Enabled only when the view is already loaded; otherwise the Loaded handler
                // enables it.
                viewModel.IsEnabled = IsLoaded;
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // NOTE: When the retrim process is initiated we need to wait for the export to be
            // refreshed from export service before showing its thumbnail as selected.
            if (e.PropertyName.Equals("RetrimClip"))
            {

                if (ViewModel.RetrimClip != null)
                {
                    // Select the item and draw the adorner for the update thumbnail
                    clipsListView.ListBox.SelectedItem = ViewModel.RetrimClip;
                    // Passing true scrolls the selected clip into view so a container exists when
                    // the marker is placed.
                    UpdateRetrimListBoxItem(true);
                }
                else
                {
                    // Retrimming can be cancelled without being finished so report when this happens
                    ViewModel.RetrimListBoxItem = null;
                    UpdateRetrimClipAdornerArrow(null);
                }
            }
        }

        private void UpdateRetrimClipAdornerArrow(ListBoxItem item)
        {
            // NOTE: The retrim arrow adorner is created on demand and removed when the retrim process is finished
            var layer = AdornerLayer.GetAdornerLayer(this);
            // A null item removes the arrow and discards it; the next item creates a new one.
            if (item == null)
            {
                if (_retrimArrowAdorner != null)
                {
                    layer.Remove(_retrimArrowAdorner);
                }
                _retrimArrowAdorner = null;
            }
            else
            {
                if (_retrimArrowAdorner == null)
                {
                    _retrimArrowAdorner = new RetrimArrowAdorner(this, item);
                    _retrimArrowAdorner.Margin = new Thickness(2, 0, 0, 0);
                    layer.Add(_retrimArrowAdorner);
                }
                else
                {
                    // The existing adorner is reused and moved to the new item.
                    _retrimArrowAdorner.Item = item;
                }
            }
        }

        private ExportViewModel ViewModel => DataContext as ExportViewModel;

        private void clipsListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateRetrimListBoxItem();
        }

        private void UpdateRetrimListBoxItem(bool scrollIntoView=false)
        {
            if (ViewModel != null && ViewModel.RetrimClip != null)
            {
                if (scrollIntoView)
                {
                    clipsListView.ListBox.ScrollIntoView(clipsListView.ListBox.SelectedItem);
                }

                ViewModel.RetrimListBoxItem =
                    clipsListView.PART_itemContainer.ItemContainerGenerator.ContainerFromItem(ViewModel.RetrimClip) as
                        ListBoxItem;

                UpdateRetrimClipAdornerArrow(ViewModel.RetrimListBoxItem);
            }
        }
    }
}
