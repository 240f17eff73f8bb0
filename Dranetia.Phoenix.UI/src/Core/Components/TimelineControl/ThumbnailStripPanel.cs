/*
 * Lays out a row of fixed-width bordered images across its width and hands their placements to
 * ThumbnailStripViewModel to fill. ArrangeOverride adds borders until the row covers the width,
 * arranges them left to right, and records an ImagePlacementModel for each slot showing more than
 * MINIMUM_VISIBLE_WIDTH pixels. It calls PopulateThumbnails only after ParentPanelPlacementInfo
 * has changed. The view model is cleaned up when the panel unloads or its DataContext is replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.ViewModel;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class ThumbnailStripPanel : Panel
    {
        /// <summary>
        /// Width of a slot in the strip, separate from ClipThumbnailManager.THUMBNAIL_WIDTH, which
        /// is the pixel width requested for downloaded images.
        /// </summary>
        public const int THUMBNAIL_WIDTH = 42;
        public const int MINIMUM_VISIBLE_WIDTH = 8;

        private ReadOnlyCollection<ImagePlacementModel> _imagePlacements;
        private bool _placeThumbnailsOnArrange;
        private GanttRowPanelChildPlacementInfo _parentPanelPlacementInfo;

        public ThumbnailStripPanel()
        {
            Unloaded += ThumbnailStripPanel_Unloaded;
            DataContextChanged += ThumbnailStripPanel_DataContextChanged;
        }

        private void ThumbnailStripPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A replaced view model is cleaned up here, because the panel no longer reaches it
            // through ViewModel.
            var oldViewModel = e.OldValue as SeViewModelBase;
            if (oldViewModel != null && !oldViewModel.IsCleanedUp)
            {
                oldViewModel.Cleanup();
            }
        }

        private void ThumbnailStripPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null && !ViewModel.IsCleanedUp)
            {
                ViewModel.Cleanup();
                DataContext = null;
            }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (arrangeSize.Width == 0)
            {
                Log.Debug("ThumbnailStripPanel.ArrangeOverride: zero width");
                return arrangeSize;
            }

            if (_imagePlacements != null)
            {
                // Only borders recorded in the previous arrange pass are checked, and a border is
                // removed once its left edge lies past the new width.
                foreach (var p in _imagePlacements.Where(p => p.Rect.Left > arrangeSize.Width))
                {
                    Children.Remove(p.Parent);
                }
            }

            int controlWidth = THUMBNAIL_WIDTH;

            // Adds borders until they cover the width. For example, a width of 200 needs 5
            // borders, since 5 × 42 = 210.
            while (Children.Count * controlWidth < arrangeSize.Width)
            {
                var border = new Border();
                border.Child = new Image();
                Children.Add(border);
            }

            var imagePlacements = new List<ImagePlacementModel>();
            double left = 0;
            Border lastItem = null;
            foreach (Border border in Children)
            {
                var rect = new Rect(left, 0, controlWidth, arrangeSize.Height);
                border.Arrange(rect);
                left += controlWidth;

                // At width 200 the fifth slot starts at 168 and shows 32 pixels, so it gets a
                // placement; at width 174 only 6 pixels would show and it is skipped.
                if (arrangeSize.Width - rect.Left > MINIMUM_VISIBLE_WIDTH)
                {
                    imagePlacements.Add(new ImagePlacementModel(border.Child as Image, rect, border, ParentPanelPlacementInfo));
                }

                // Borders between slots omit the right edge so neighbours share one line; the last
                // one gets a full border below.
                border.BorderThickness = new Thickness(1, 1, 0, 1);
                lastItem = border;
            }

            if (lastItem != null)
            {
                lastItem.BorderThickness = new Thickness(1, 1, 1, 1);
            }
            _imagePlacements = new ReadOnlyCollection<ImagePlacementModel>(imagePlacements);

            // Thumbnails are placed once per placement-info change. The flag is cleared even when
            // no slot is wide enough, so nothing is placed until the info changes again.
            if (_placeThumbnailsOnArrange && ViewModel != null)
            {
                _placeThumbnailsOnArrange = false;

                if (_imagePlacements.Count > 0)
                {
                    ViewModel.PopulateThumbnails(_imagePlacements);
                }
            }

            return arrangeSize;
        }

        public ThumbnailStripViewModel ViewModel
        {
            get { return DataContext as ThumbnailStripViewModel; }
        }

        public GanttRowPanelChildPlacementInfo ParentPanelPlacementInfo
        {
            get { return _parentPanelPlacementInfo; }
            set
            {
                // if the value is different, update and resize placeholders as they need to be resized and recreated
                if (!GanttRowPanelChildPlacementInfo.Equals(_parentPanelPlacementInfo, value))
                {
                    _parentPanelPlacementInfo = value;
                    _placeThumbnailsOnArrange = true;
                }
            }
        }
    }
}
