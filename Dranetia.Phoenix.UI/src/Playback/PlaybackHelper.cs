/*
 * Layout helpers for playback toolbars. HandlePlaybackControlSizes splits a container's width into
 * left and right columns around the VCR bar, widening the right column when its content would not
 * fit. AdjustInvestigationControlBarRows moves the time jump bar, timestamp and left panel between
 * a one-row and a two-row grid arrangement based on available width. The row count is its only
 * state: layout changes only when the width calls for the other count, and the resulting count is
 * returned.
 */
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Tucson;

namespace Dranetia.Phoenix.UI.Playback
{
    public static class PlaybackHelper
    {
        public static void HandlePlaybackControlSizes(TimeJumpBar timeJumpBar, FrameworkElement rightMostPanel, Border parentWrapper,
            UserControl vcrBar, ColumnDefinition leftColumn, ColumnDefinition rightColumn)
        {
            // Locks timeJumpBar's min width and hence jump bar won't be visible in playback toolbar the first time.
            if (timeJumpBar.MinWidth < timeJumpBar.ActualWidth)
            {
                // MinWidth only ever grows, so the jump bar keeps the largest width measured so
                // far.
                timeJumpBar.MinWidth = timeJumpBar.ActualWidth;
            }

            double rightWidth = rightMostPanel.ActualWidthWithMargins() + timeJumpBar.ActualWidthWithMargins();

            if (rightWidth == 0)
            {
                // skip if the right column was never created - this probably happens if something weird
                // happens, like having the datasource tools and hweshat panels both selected when switching
                // to live mode
                return;
            }

            double containerWidth = parentWrapper.ActualWidthMinusPadding();
            double rightColumnWidth;
            // Example: container 1000, VCR bar 400, right content 350. Both columns start at 300;
            // since 300 < 350, the right column becomes 350 and the left 1000 - 400 - 350 = 250.
            double leftWidth = rightColumnWidth = (containerWidth - vcrBar.ActualWidthWithMargins()) / 2;

            if (rightColumnWidth < rightWidth)
            {
                rightColumnWidth = rightWidth;
                leftWidth = containerWidth - vcrBar.ActualWidthWithMargins() - rightColumnWidth;

                // A container narrower than the VCR bar plus the right content would give a
                // negative left width, which GridLength rejects, so it is clamped to 0.
                if (leftWidth < 0)
                {
                    leftWidth = 0;
                }
            }

            leftColumn.Width = new GridLength(leftWidth);
            rightColumn.Width = new GridLength(rightColumnWidth);
        }

        public static int AdjustInvestigationControlBarRows(UserControl vcrBar,
            TimeJumpBar timeJumpBar, TextBlock timeStamp,
            Grid leftColumnPanel, Grid rightColumnPanel, Grid parentGrid,
            RowDefinition secondRow, double availableWidth, double maxOneRowWidth, int currentRowCount)
        {
            // At or below maxOneRowWidth the two-row layout is used, so the equal case counts as
            // too narrow.
            if (availableWidth <= maxOneRowWidth)
            {
                // Rearranges only when coming from one row, so repeated calls at the same narrow
                // width change nothing.
                if (currentRowCount == 1)
                {
                    Log.Debug("Go & Adjust 2-line");
                    // The second row gets a fixed height of 24 device-independent units.
                    secondRow.Height = new GridLength(24);
                    timeJumpBar.SetValue(Grid.ColumnProperty, 0);
                    timeJumpBar.SetValue(Grid.ColumnSpanProperty, 5);
                    timeJumpBar.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);

                    // The timestamp must leave the right panel before parentGrid adds it, since a
                    // WPF element can have only one parent. The one-row branch does the reverse in
                    // the same remove-then-add order.
                    rightColumnPanel.Children.Remove(timeStamp);
                    timeStamp.SetValue(Grid.RowProperty, 1);
                    timeStamp.SetValue(Grid.ColumnProperty, 2);
                    timeStamp.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                    parentGrid.Children.Add(timeStamp);

                    // The left panel moves to row 1, spanning columns 0 and 1.
                    Grid.SetRow(leftColumnPanel, 1);
                    Grid.SetColumn(leftColumnPanel, 0);
                    Grid.SetColumnSpan(leftColumnPanel, 2);
                    currentRowCount = 2;
                }
            }
            else
            {
                if (currentRowCount == 2)
                {
                    Log.Debug("Go & Adjust 1-line");
                    // Auto sizes the second row to whatever content remains in it.
                    secondRow.Height = GridLength.Auto;

                    // Restores the one-row spots: the jump bar centered in column 1, the timestamp
                    // in column 3 of the right panel, and the left panel back in row 0, column 0
                    // with a span of 1.
                    timeJumpBar.SetValue(Grid.ColumnProperty, 1);
                    timeJumpBar.SetValue(Grid.ColumnSpanProperty, 1);
                    timeJumpBar.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);

                    parentGrid.Children.Remove(timeStamp);
                    timeStamp.SetValue(Grid.RowProperty, 0);
                    timeStamp.SetValue(Grid.ColumnProperty, 3);
                    timeStamp.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    rightColumnPanel.Children.Add(timeStamp);

                    Grid.SetRow(leftColumnPanel, 0);
                    Grid.SetColumn(leftColumnPanel, 0);
                    Grid.SetColumnSpan(leftColumnPanel, 1);
                    currentRowCount = 1;
                }
            }
            // When no switch happened, the count passed in is returned as it was.
            return currentRowCount;
        }
    }
}
