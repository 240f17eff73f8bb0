using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.DataTypes.Overlays;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.CellContextMenu;
using Dranetia.Phoenix.UI.Cell.Helpers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// Analytics overlays from a cell's context menu: each overlay entry is checked while the cell shows that overlay,
    /// following the cell's overlay switches as they change.
    /// </summary>
    public class AnalyticsOverlayMenuTests
    {
        /// <summary>
        /// The overlay switches of a cell as its context menu helper exposes them.
        /// </summary>
        private sealed class CellOverlays : ICellContextMenuHelper
        {
            /// <summary>
            /// These six switches raise PropertyChanged with their property name, as a bound cell
            /// would. The rest of the helper is fixed values or no-ops.
            /// </summary>
            private bool _simpleMotion;
            private bool _drawingData;
            private bool _boundingBoxes;
            private bool _detectionZones;
            private bool _countingLines;
            private bool _countingLineCounts;

            public event PropertyChangedEventHandler PropertyChanged;

            public bool ShowSimpleMotionOverlay { get => _simpleMotion; set => Set(ref _simpleMotion, value); }

            public bool ShowAnalyticsDrawingDataOverlay { get => _drawingData; set => Set(ref _drawingData, value); }

            public bool ShowAdvancedAnalyticsBoundingBoxes { get => _boundingBoxes; set => Set(ref _boundingBoxes, value); }

            public bool ShowAdvancedAnalyticsDetectionZones { get => _detectionZones; set => Set(ref _detectionZones, value); }

            public bool ShowAdvancedAnalyticsCountingLines { get => _countingLines; set => Set(ref _countingLines, value); }

            public bool ShowAdvancedAnalyticsCountingLineCounts { get => _countingLineCounts; set => Set(ref _countingLineCounts, value); }

            /// <summary>
            /// This and the next two are plain properties that raise nothing; no entry here reads
            /// them.
            /// </summary>
            public bool ShowAdvancedAnalyticsResetCountOverlays { get; set; }

            public bool ShowVideoStatsOverlay { get; set; }

            public bool ShowLatencyMeasurementTool { get; set; }

            public bool IsImmersive => false;

            public bool IsGenericImmersive => false;

            public VideoRotation VideoRotation => VideoRotation.Rotate0;

            public StreamError StreamError => StreamError.None;

            /// <summary>
            /// Null view model and parent tab: building and checking the entries here never touches
            /// them.
            /// </summary>
            public VideoCellViewModelBase VideoCellViewModel => null;

            public ICellParentTabViewModel ParentTabViewModel => null;

            public TabType ParentTabType => default(TabType);

            public bool IsPixelSearchEnabled => false;

            public bool IsInSyncGroup => false;

            public void ExceptionCellNotificationConverter(Exception ex)
            {
            }

            public CameraPtzStatus GetStatus() => CameraPtzStatus.Inactive;

            public ISerPlaybackState GetPlaybackState() => null;

            public void SetRotate(VideoRotation rotation)
            {
            }

            public void ShowCellCallUpDialog(CallUpDialogMode mode)
            {
            }

            /// <summary>
            /// CallerMemberName fills in the setter's property name. The event fires on every set,
            /// even when the value is unchanged.
            /// </summary>
            private void Set(ref bool field, bool value, [CallerMemberName] string name = null)
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Builds one menu entry for the cell's overlay, labelled with the overlay's enum name.
        /// </summary>
        private static AnalyticsOverlaySubMenuItemModel Entry(ICellContextMenuHelper cell, TombstoneOverlay overlay)
        {
            return new AnalyticsOverlaySubMenuItemModel(cell, overlay.ToString(), overlay, () => true, null);
        }

        [Fact]
        public void EachOverlayEntryIsCheckedWhileTheCellShowsThatOverlay()
        {
            // Counting lines start switched on before any entry exists.
            var cell = new CellOverlays { ShowAdvancedAnalyticsCountingLines = true };
            var simpleMotion = Entry(cell, TombstoneOverlay.SimpleMotionDetection);
            // AnalyticsDetectionZones follows ShowAnalyticsDrawingDataOverlay, not
            // ShowAdvancedAnalyticsDetectionZones.
            var drawingData = Entry(cell, TombstoneOverlay.AnalyticsDetectionZones);
            var boundingBoxes = Entry(cell, TombstoneOverlay.AdvancedAnalyticsBoundingBoxes);
            var detectionZones = Entry(cell, TombstoneOverlay.AdvancedAnalyticsDetectionZones);
            var countingLines = Entry(cell, TombstoneOverlay.AdvancedAnalyticsCountingLines);
            var counts = Entry(cell, TombstoneOverlay.AdvancedAnalyticsCountingLineCounts);

            // The entry starts with the overlay's current state.
            Assert.True(countingLines.IsChecked);
            Assert.False(counts.IsChecked);

            // These switches change after the entries were built, so the entries must follow later
            // changes.
            cell.ShowSimpleMotionOverlay = true;
            cell.ShowAdvancedAnalyticsDetectionZones = true;
            cell.ShowAdvancedAnalyticsCountingLines = false;

            Assert.True(simpleMotion.IsChecked);
            // Still unchecked although advanced detection zones are on: this entry follows the
            // drawing-data switch.
            Assert.False(drawingData.IsChecked);
            Assert.False(boundingBoxes.IsChecked);
            Assert.True(detectionZones.IsChecked);
            Assert.False(countingLines.IsChecked);
            // Counts stay unchecked when counting lines turn off; each entry follows only its own
            // switch.
            Assert.False(counts.IsChecked);

            // Switching on the remaining overlays checks their entries in turn.
            cell.ShowAnalyticsDrawingDataOverlay = true;
            cell.ShowAdvancedAnalyticsBoundingBoxes = true;
            cell.ShowAdvancedAnalyticsCountingLineCounts = true;

            Assert.True(drawingData.IsChecked);
            Assert.True(boundingBoxes.IsChecked);
            Assert.True(counts.IsChecked);
        }
    }
}
