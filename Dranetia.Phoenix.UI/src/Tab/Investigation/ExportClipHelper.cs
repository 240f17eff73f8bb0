/*
 * Supports making, moving and resizing clips on an investigation timeline with the mouse, then
 * turning them into export playlist entries, estimating their export size, or asking a storage to
 * copy them into default storage. A mouse down records the scroll viewer and clips ItemsControl
 * under the pointer and the pointer's offset into the clip; each mouse move turns the pointer X
 * into a time and hands it to PlaceTrimmedClip, which clamps the clip between its neighbours and
 * the playback range; mouse up releases capture and clears the edit overlay. The view model's
 * adding and modifying flags, with the cached controls and offset, are the state these handlers
 * share, so SetMouseControls must have run before GetMouseTime can return a time. Default-storage
 * copies are queued in PendingClipDownloads, and later added or failed messages are matched to
 * them by data source ID to show a dialog and, on success, drop the trimmed clip and reload clips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Core.Components.TimelineControl;
using Dranetia.Phoenix.UI.Exports;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Clips;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using DependencyObjectExtensions = Dranetia.Phoenix.Common.Extensions.DependencyObjectExtensions;

namespace Dranetia.Phoenix.UI.Tab.Investigation
{
    /// <summary>
    /// Holds the drag state for one view model in instance fields, so only one clip edit at a time
    /// is tracked; the view model's collections and flags are read and written directly rather than
    /// copied.
    /// </summary>
    public class ExportClipHelper
    {
        private readonly IGlobalWindowManager _globalWindowManager;
        private readonly InvestigationTabViewModel _viewModel;

        private readonly ISecurityManager _securityManager;
        private readonly IClipManager _clipManager;
        private readonly IDispatcher _dispatcher;

        /// <summary>
        /// Clips whose default-storage copy has been requested; an entry leaves on a matching added
        /// message or when the request throws, while a failure message only shows a dialog.
        /// </summary>
        private readonly List<TrimmedClipModel> _pendingClipDownloads = new List<TrimmedClipModel>();
        public IList<TrimmedClipModel> PendingClipDownloads => _pendingClipDownloads;

        /// <summary>
        /// When true, deleting a clip that is in the export playlist first executes the export view
        /// model's CancelRetrimWindowCommand.
        /// </summary>
        public bool IsRetrimTab { get; set; }

        /// <summary>
        /// Time from the clip's start to the pointer at mouse down, so a move keeps the grabbed
        /// point under the pointer; null is read as a zero offset.
        /// </summary>
        private TimeSpan? _mouseDownStartOffet;
        /// <summary>
        /// Set by SetMouseControls only when an ancestor viewer is found, so a search that finds
        /// none keeps the earlier viewer.
        /// </summary>
        private TimelineScrollViewer _timelineScrollViewer;
        /// <summary>
        /// The control whose width GetMouseTime maps to the playback range; while it is null no
        /// mouse time can be computed.
        /// </summary>
        private ItemsControl _exportClipsControl;
        /// <summary>
        /// The add-clip dialog now shown, closed and cleaned up before another replaces it.
        /// </summary>
        private AddNewClipDialogViewModel _currentAddNewClipDialog;
        /// <summary>
        /// Time under the pointer at the last right-button press on the timeline, or thirty minutes
        /// before the current UTC time when none could be worked out.
        /// </summary>
        public DateTime? MouseTime { get; set; }

        public ExportClipHelper(InvestigationTabViewModel viewModel, IGlobalWindowManager globalWindowManager, ISecurityManager securityManager, IClipManager clipManager,IDispatcher dispatcher)
        {

            _globalWindowManager = globalWindowManager;
            _viewModel = viewModel;
            _securityManager = securityManager;
            _clipManager = clipManager;
            _dispatcher = dispatcher;
            IsRetrimTab = false;
       }

        /// <summary>
        /// Selects the clip under the pointer and caches its controls ahead of the ordinary mouse
        /// down handler, which needs SelectedTimelineClip set; if the element's DataContext is not
        /// a TrimmedClipModel the selection becomes null.
        /// </summary>
        internal void ExecuteExportClipPreviewMouseDownCommand(MouseEventArgs e)
        {
            if (_viewModel.UserIsPreviewingExportClip)
                return;
            
            var source = e.Source as FrameworkElement;
            if (source != null)
            {
                var trimmedClip = source.DataContext as TrimmedClipModel;
                _viewModel.SelectedTimelineClip = trimmedClip;
                SetMouseControls(source);
            }
        }

        /// <summary>
        /// Finds the timeline scroll viewer above the element, then the ItemsControl that is the
        /// element itself or its nearest ancestor; if that one is not named
        /// PART_ExportClipsItemsControl, the named control is looked up among its parent's children
        /// and may end up null. Any exception is logged at debug level, leaving the fields as set
        /// before it was thrown.
        /// </summary>
        private void SetMouseControls(FrameworkElement child)
        {
            try
            {
                TimelineScrollViewer timelineScrollViewer = child.FindVisualParent<TimelineScrollViewer>();
                if(timelineScrollViewer != null)
                    _timelineScrollViewer = timelineScrollViewer;
                
                ItemsControl tmp = child as ItemsControl;
                if (tmp == null)
                {
                  tmp = child.FindVisualParent<ItemsControl>();
                }

                if (tmp != null && string.Equals(tmp.Name, "PART_ExportClipsItemsControl"))
                {
                    _exportClipsControl = tmp;
                }
                else
                {
                    _exportClipsControl = tmp.Parent.FindChild<ItemsControl>("PART_ExportClipsItemsControl");
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);

            }
        }

        /// <summary>
        /// The offset is cleared before the guards, so an early return never leaves a stale offset
        /// from an earlier drag for PlaceTrimmedClip to use.
        /// </summary>
        internal void ExecuteExportClipMouseDownCommand(MouseEventArgs e)
        {
            _mouseDownStartOffet = null;

            if (!_viewModel.UserCanExport
                || _viewModel.UserIsAddingExportClip
                || _viewModel.UserIsModifyingExportClip
                || _viewModel.UserIsPreviewingExportClip
                || _viewModel.IsTimelineDropTarget
                || e.LeftButton != MouseButtonState.Pressed
                || _viewModel.SelectedTimelineClip == null)
                return;

            var source = e.Source as UIElement;
            
            if(source != null)
            {
                _viewModel.UserIsModifyingExportClip = true;
                // Capture keeps move and up events coming to this element while the pointer strays
                // off the clip during the drag.
                source.CaptureMouse();
                
                // A press on the clip body, outside any Thumb, is a move; a press on a thumb
                // leaves the mode for the mouse move handler to set to Resize.
                if(source.FindVisualParent<Thumb>() == null)
                {
                    _viewModel.CurrentClipTrimMode = ClipTrimMode.Move;
                    _viewModel.UpdateClipTrimCursor(e);
                }

                //Calc mouse down start offset
                var time = GetMouseTime(e);
                if(time != null)
                {
                    // Example: clip starts at 10:00:00 and the pointer is at 10:00:05, so the
                    // offset is 5 s; if the pointer later reaches 10:01:05 the clip start is
                    // placed at 10:01:00.
                    _mouseDownStartOffet = time.Value - _viewModel.SelectedTimelineClip.Start;
                    ShowTrimEditAdorner(_viewModel.SelectedTimelineClip, IsLeftThumb(e));
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only acts during an add or modify started by a mouse down or by a newly loaded clip.
        /// </summary>
        internal void ExecuteExportClipMouseMoveCommand(MouseEventArgs e)
        {
            if (!_viewModel.UserIsModifyingExportClip && !_viewModel.UserIsAddingExportClip)
                return;

            if (_viewModel.SelectedTimelineClip == null)
                return;

            //Handle weird case where user is still modifying, but has released left mouse button outside of window
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // Clearing both flags makes every later move return early until a new mouse down
                // starts an edit.
                Log.Debug("Left mouse is no longer pressed, cancelling clip trim.");
                //Need to cancel current trim operation in this case...
                _viewModel.UserIsModifyingExportClip = false;
                _viewModel.UserIsAddingExportClip = false;
                return;
            }

            var sourceElement = e.Source as FrameworkElement;

            //Get mouse time for export clips control
            var time = GetMouseTime(e);
            if (time != null)
            {
                bool? isLeftThumb = IsLeftThumb(e);

                // No thumb under the pointer means the whole clip moves; either thumb means one
                // edge resizes.
                _viewModel.CurrentClipTrimMode = isLeftThumb == null ? ClipTrimMode.Move : ClipTrimMode.Resize;

                //Trim the clip appropriately
                PlaceTrimmedClip(_viewModel.SelectedTimelineClip, time.Value, isLeftThumb, false, true);
                e.Handled = true;

            }
        }

        /// <summary>
        /// Returns null when the source has no Thumb ancestor, true for a Thumb named LeftThumb,
        /// and false for any other Thumb, including RightThumb.
        /// </summary>
        private bool? IsLeftThumb(MouseEventArgs e)
        {
            //Check if left or right thumb
            var source = e.Source as FrameworkElement;
            var thumb = source.FindVisualParent<Thumb>();

            bool? isLeftThumb = null;
            if(thumb != null)
                isLeftThumb = string.Equals("LeftThumb", thumb.Name);

            return isLeftThumb;
        }

        /// <summary>
        /// Maps pointer X across the export clips control to a time in the playback range. Example:
        /// width 800, X 200 gives 0.25, so in a one-hour range the time is 15 minutes after
        /// Range.Start. The fraction is held in 0..1, so pointers left or right of the control pin
        /// to the range start or end.
        /// </summary>
        private DateTime? GetMouseTime(MouseEventArgs e)
        {
            var child = e.Source as UIElement;
            
            //Use main clips control since we are trimming in both cases
            if (_exportClipsControl != null)
            {
                Point mousePosition = e.GetPosition(_exportClipsControl);

                var pct = mousePosition.X / _exportClipsControl.ActualWidth;
                pct = Math.Max(pct, 0);
                pct = Math.Min(pct, 1);

                var totalTicks = _viewModel.CurrentSyncPlaybackManager.Range.Duration.Ticks;

                // Floor keeps the result on a whole tick at or before the exact point.
                var ticks = (long)Math.Floor(pct * totalTicks);
                return _viewModel.CurrentSyncPlaybackManager.Range.Start.AddTicks(ticks);
            }

            return null;
        }

        /// <summary>
        /// A mouse up that still reports the left button pressed is ignored, and a right-button
        /// release goes to the view model's own handler without touching the edit flags.
        /// </summary>
        internal void ExecuteExportClipMouseUpCommand(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                return;
            
            var sourceElement = e.Source as UIElement;

            if (e.ChangedButton == MouseButton.Right)
            {
                _viewModel.MouseRightButtonUp(e);
                return;
            }

            // If we were adding (or modifying through re-trim window),
            // stop adding and reset capture mouse
            if (_viewModel.UserIsAddingExportClip)
            {
                _viewModel.UserIsAddingExportClip = false;
                if(sourceElement != null)
                    sourceElement.ReleaseMouseCapture();

                _viewModel.CurrentClipTrimMode = _viewModel.ToggledClipTrimMode;
                _viewModel.UpdateClipTrimCursor(e);
            }
            else if (_viewModel.UserIsModifyingExportClip)
            {
                _viewModel.UserIsModifyingExportClip = false;
                if(sourceElement != null)
                    sourceElement.ReleaseMouseCapture();

                _viewModel.CurrentClipTrimMode = _viewModel.ToggledClipTrimMode;
                _viewModel.UpdateClipTrimCursor(e);
            }

            // Clearing ExportClipEdit hides the trim overlay the scroll viewer draws during an
            // edit.
            if (_timelineScrollViewer != null)
            {
                _timelineScrollViewer.ExportClipEdit = null;
            }

        }

        /// <summary>
        /// True only when the event source sits inside a Thumb named RightThumb; a null argument or
        /// a source that is not a FrameworkElement gives false.
        /// </summary>
        private bool ShouldFollowRightEdge(MouseEventArgs args)
        {
            if (args == null)
                return false;
            
            var item = args.Source as FrameworkElement;

            if (item == null)
                return false;

            var thumb = item.FindVisualParent<Thumb>();

            return thumb != null && thumb.Name == "RightThumb";
        }

        /// <summary>
        /// Works out the window the clip may occupy, starting from the playback range and narrowing
        /// it to the previous and next clip of the same data source and storage, then applies a
        /// move, a left-edge or a right-edge change, clamps it to that window and refreshes the
        /// trim overlay. A one-second buffer is the shortest length a clip may have.
        /// </summary>
        private void PlaceTrimmedClip(TrimmedClipModel clip, DateTime mouseTime, bool? isLeftThumb, bool isNewClip, bool isDragging)
        {
            DateTime lowerLimit = _viewModel.CurrentSyncPlaybackManager.Range.Start;
            DateTime upperLimit = _viewModel.CurrentSyncPlaybackManager.Range.End;

            TimeSpan buffer = new TimeSpan(0, 0, 1);

            // Sorted by start so index minus one and plus one are the neighbours; a clip not in
            // AllTimelineClips gives -1 and keeps the range limits.
            var ordered = _viewModel.AllTimelineClips.Where(c => string.Equals(c.DataSourceID, clip.DataSourceID) && c.DataStorageSource == clip.DataStorageSource).OrderBy(c => c.Start).ToList();
            var index = ordered.IndexOf(clip);

            if (index != -1)
            {
                if (index > 0)
                {
                    lowerLimit = ordered[index - 1].End;
                }
                if (index < ordered.Count - 1)
                {
                    upperLimit = ordered[index + 1].Start;
                }
            }

            // Export clips with unsaved changes also block the window at their saved edges, so a
            // clip cannot be placed over the span such a clip held when it was last saved.
            var dirtyExportClips = _viewModel.AllTimelineClips.OfType<ExportClipModel>().Where(c => c != clip && c.IsDirty && string.Equals(c.DataSourceID, clip.DataSourceID) && c.DataStorageSource == clip.DataStorageSource).ToList();
            if (dirtyExportClips.Count > 0)
            {
                //Find nearest edges
                var leftEdgeExportClip = dirtyExportClips.Where(c => c.SavedEnd <= clip.Start)
                    .OrderByDescending(c => c.SavedEnd)
                    .FirstOrDefault();
                if (leftEdgeExportClip != null)
                    lowerLimit = DateTimeHelper.Max(lowerLimit, leftEdgeExportClip.SavedEnd);

                var rightEdgeExportClip = dirtyExportClips.Where(c => c.SavedStart >= clip.End)
                    .OrderBy(c => c.SavedStart)
                    .FirstOrDefault();
                if (rightEdgeExportClip != null)
                    upperLimit = DateTimeHelper.Min(upperLimit, rightEdgeExportClip.SavedStart);
            }

            //Update limits based on min/max clip durations (or zero length clips)
            var lowerCheckLimit = upperLimit.Subtract(buffer);
            var upperCheckLimit = lowerLimit.Add(buffer);

            //Caluclate trim delta
            var deltaStart = clip.Start;
            var deltaEnd = clip.End;
            bool maxHit = false;

            // A move keeps the duration and lays the clip at the pointer less the offset, then
            // slides it back inside the window. Example: 30 s clip, upper limit 10:05:00, pointer
            // gives start 10:04:50 and end 10:05:20; end is pulled to 10:05:00 and start to
            // 10:04:30.
            if (isLeftThumb == null)
            {
                //Move...maintain current clip duration
                var currentDuration = deltaEnd - deltaStart;

                var offset = _mouseDownStartOffet.HasValue ? _mouseDownStartOffet.Value : new TimeSpan(0);
                
                // Move thumb to mouse location
                deltaStart = mouseTime - offset;
                deltaEnd = deltaStart + currentDuration;

                //Rubber band specified limits
                if (deltaEnd > upperLimit)
                {
                    deltaEnd = upperLimit;
                    deltaStart = upperLimit - currentDuration;
                }
                else if (deltaStart < lowerLimit)
                {
                    deltaStart = lowerLimit;
                    deltaEnd = deltaStart + currentDuration;
                }

            }
            else if (isLeftThumb.Value)
            {
                // Move thumb to mouse location
                deltaStart = mouseTime;

                //Only allow changes to non-maximum duration clips
                if (mouseTime > deltaEnd.Subtract(buffer))
                {
                    //Maintain zero length duration by moving destination thumb
                    deltaEnd = deltaStart + buffer;
                    maxHit = true;
                }
            }
            else
            {
                // Move thumb to mouse location
                deltaEnd = mouseTime;

                //Only allow changes to non-maximum duration clips
                if (mouseTime < deltaStart.Add(buffer))
                {
                    //Maintain zero length duration by moving destination thumb
                    deltaStart = deltaEnd - buffer;
                    maxHit = true;
                }
            }

            try
            {
                // Returning inside try still runs the finally block, so the overlay is redrawn for
                // the unchanged clip.
                if (maxHit)
                    return;

                //Clamp start to lower bound limit (other clip, etc)
                deltaStart = deltaStart.Max(lowerLimit);
                clip.Start = deltaStart.Min(lowerCheckLimit);

                //Clamp end to lower bound limit (include sub clip only)
                deltaEnd = deltaEnd.Max(upperCheckLimit);
                // While a left edge is dragged, an end that would change is not written; the
                // scroll viewer zooms instead, or the method returns when no viewer is cached. Any
                // other case writes the clamped end.
                if(clip.End != deltaEnd.Min(upperLimit) && isLeftThumb.HasValue && isLeftThumb.Value && isDragging)
                {
                    if (_timelineScrollViewer == null) return;
                    _timelineScrollViewer.DoZoom();
                }
                else
                    clip.End = deltaEnd.Min(upperLimit);
            }
            finally
            {
                //Set the clip edit in timeline scroll viewer
                if (_timelineScrollViewer != null && _exportClipsControl != null)
                {
                    if (isDragging)
                        ShowTrimEditAdorner(clip, isLeftThumb);
                    else
                        _timelineScrollViewer.ExportClipEdit = null;
                }
            }
        }

        /// <summary>
        /// Pauses playback if it is running, then describes the edit to the scroll viewer: START
        /// for a left edge, END for a right edge, MOVE for neither, plus saved edges when the clip
        /// is an ExportClipModel.
        /// </summary>
        private void ShowTrimEditAdorner(TrimmedClipModel clip, bool? isLeftThumb)
        {
            if (_timelineScrollViewer == null)
                return;

            if (_viewModel.CurrentSyncPlaybackManager.Speed != 0)
                _viewModel.CurrentSyncPlaybackManager.Pause(true);

            // The container is null when the clip's item has not been generated, in which case no
            // overlay is set.
            var exportClipControl = _exportClipsControl.ItemContainerGenerator.ContainerFromItem(clip) as FrameworkElement;
            if (exportClipControl != null)
            {
                var editType = isLeftThumb.HasValue ? (isLeftThumb.Value ? ExportClipEditType.START : ExportClipEditType.END) : ExportClipEditType.MOVE;
                DateTime? savedStart = null;
                DateTime? savedEnd = null;

                var expClip = clip as ExportClipModel;
                if (expClip != null)
                {
                    savedStart = expClip.SavedStart;
                    savedEnd = expClip.SavedEnd;
                }
                    

                _timelineScrollViewer.ExportClipEdit = new ExportClipEditInfo()
                {
                    Start = clip.Start,
                    End = clip.End,
                    EditType = editType,
                    ExportClipControl = exportClipControl,
                    SavedStart = savedStart,
                    SavedEnd = savedEnd
                };
            }
        }

        /// <summary>
        /// A right press stores the time under the pointer for later use. A left press in a
        /// non-Normal trim mode, with export and range-change rights, starts a new one-second clip
        /// at the pointer on the clicked cell and leaves it in adding state for the loaded handler
        /// to pick up.
        /// </summary>
        internal void ExecuteTimelineMouseDownCommand(MouseEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
               
                if (e.Source is FrameworkElement)
                    this.SetMouseControls(e.Source as FrameworkElement);
                MouseTime = this.GetMouseTime(e);
                
                // Fallback used when no export clips control is known, so MouseTime always has a
                // value after a right press.
                if (!this.MouseTime.HasValue)
                    this.MouseTime = DateTime.UtcNow.AddMinutes(-30);
            }

            if (_viewModel.CurrentClipTrimMode == ClipTrimMode.Normal
                || !_viewModel.UserCanExport 
                || !_viewModel.UserCanChangeRange
                || e.LeftButton != MouseButtonState.Pressed)
                return;

            //Find item container that was clicked
            var itemsControl = e.Source as ItemsControl;

            // When the source is not an ItemsControl it is taken as a Grid; the search goes up to
            // the next Grid and down to the child named ClipsItemsControl.
            if (itemsControl == null)
            {
                //Find parent grid...then find clips item control
                itemsControl = ((e.Source as Grid).FindParent<Grid>()).FindVisualChildren<ItemsControl>().ToList().FirstOrDefault(t => t.Name == "ClipsItemsControl");
            }
            
            if (itemsControl != null)
            {
                //Get media id for current clip (selected cell)
                var cell = itemsControl.DataContext as VideoCellViewModelBase;

                try
                {
                    //Calc mouse pct on oriignal control
                    var mousePos = e.GetPosition(itemsControl);
                    // The fraction here comes from the clicked clips control, not from the export
                    // clips control GetMouseTime uses. Example: X 300 of width 600 in a two-hour
                    // range puts the start one hour after Range.Start.
                    var mouseXPct = mousePos.X / itemsControl.ActualWidth;
                    
                    // no need to refit the timeline; if we are able to select something start building an export clip
                    var totalTicks = _viewModel.CurrentSyncPlaybackManager.Range.Duration.Ticks;
                    //Avoid rounding issue, always mouse down left
                    var ticks = mouseXPct * totalTicks;

                    SetMouseControls(e.Source as FrameworkElement);
                    
                    // Any failure here, such as a DataContext that is not a video cell, goes to
                    // the catch and only logs.
                    var clip = new TrimmedClipModel( cell.DataSource,
                                                     cell.SelectedDataStorageSource, 
                                                     cell.DataSourceViewModel.DataEncodingID);
                    
                    clip.Start = _viewModel.CurrentSyncPlaybackManager.Range.Start.AddTicks((long)Math.Floor(ticks));
                    clip.End = clip.Start.Add(new TimeSpan(0,0,1));
                    
                    // Adding first puts the clip into AllTimelineClips, so PlaceTrimmedClip finds
                    // its neighbours and clamps the new clip into the free gap.
                    ExecuteAddExportClipCommand(clip);
                    
                    //Reset mouse down start
                    _mouseDownStartOffet = null;
                    
                    //Place clip based on current mouse
                    PlaceTrimmedClip(clip, clip.Start, false, true, true);

                    e.Handled = true;
                }
                catch(Exception ex)
                {
                    Log.DebugException(ex);
                }
            }
  
        }

        /// <summary>
        /// Only the range-change right gates adding a clip; the clip itself is not examined.
        /// </summary>
        internal bool CanExecuteAddExportClipCommand(TrimmedClipModel clip)
        {
            return _viewModel.UserCanChangeRange;
        }

        /// <summary>
        /// The clip is added to both collections and selected, and the adding flag tells
        /// ExecuteExportClipLoadedCommand to take over once its container loads.
        /// </summary>
        internal void ExecuteAddExportClipCommand(TrimmedClipModel clip)
        {
            Log.Debug(clip.ToString());
            _viewModel.TrimmedClips.Add(clip);
            _viewModel.AllTimelineClips.Add(clip);
            _viewModel.SelectedTimelineClip = clip;
            _viewModel.UserIsAddingExportClip = true;
        }

        internal bool CanExecuteModifyExportClipCommand(TrimmedClipModel clip)
        {
            return _viewModel.UserCanExport && !_viewModel.UserIsPreviewingExportClip;
        }

        /// <summary>
        /// Only logs the clip; edits come through the mouse handlers.
        /// </summary>
        internal void ExecuteModifyExportClipCommand(TrimmedClipModel clip)
        {
            Log.Debug(clip.ToString());
        }

        /// <summary>
        /// Checks estimate permission first, then builds a one-clip playlist, turns it into an
        /// export, and asks for an estimate using that export's clips and format and the account's
        /// protection setting. A null answer yields an empty estimate; the busy flag is cleared on
        /// success and on exception, and the permission check itself is outside the try block.
        /// </summary>
        internal async Task GetExportEstimateAsync(ExportClipModel clip)
        {
            var accountId = _securityManager.SerSystem.ID;
            var exportSerenityManager = _viewModel?.ExportViewModel?.ExportSerenityManager;

            clip.HasEstimateExportPermission = await exportSerenityManager.CheckHasAddEstimateExportRequestPermissionAsync(accountId);

            if (clip.HasEstimateExportPermission)
            {
                try
                {
                    clip.IsEstimatingExportSize = true;

                    clip.ExportEstimate = new ExportEstimateModel();
                    var exportSettings = await exportSerenityManager.GetSerExportsAsync(accountId);
                    var exportClips = new List<ExportClipModel>();
                    var exportPlaylist = new ExportPlaylistModel();
                    exportPlaylist.Clips.Add(clip);

                    var newExport =
                        await exportSerenityManager.CreateSerNewExportFromExportPlaylistModel(exportPlaylist,
                            string.Empty, exportClips, true);

                    var exportRequest = new SerEstimateExportRequest()
                    {
                        Export_Clips = newExport.Export_Clips,
                        Format = newExport.Format,
                        Protected = (exportSettings?.ProtectEnabled ?? false)
                    };

                    var exportEstimate = await exportSerenityManager
                        .GetExportEstimateRequestAsync(exportRequest, accountId);

                    if (exportEstimate == null)
                    {
                        clip.ExportEstimate = new ExportEstimateModel();
                    }
                    else
                    {
                        clip.ExportEstimate = new ExportEstimateModel()
                        {
                            Size = exportEstimate.Size,
                            NewExportClips = newExport.Export_Clips,
                            TooLarge = exportEstimate.TooLarge
                        };
                    }

                    clip.EstimateSize = clip.ExportEstimate.Size;
                    clip.HasTooLargeClip = clip.ExportEstimate.TooLarge;

                    clip.IsEstimatingExportSize = false;
                }
                catch (Exception ex)
                {
                    clip.IsEstimatingExportSize = false;
                    Log.DebugException(ex);
                }
            }
        }

        internal bool CanExecuteAddClipToDefaultStorageCommand(TrimmedClipModel clip)
        {
            return true;
        }

        /// <summary>
        /// Resolves the clip's data source if only its ID is known, then acts only for
        /// SystemDefault clips. It needs both an edge storage and some non-edge storage: the clip
        /// is queued as pending, a pending dialog is shown, and the non-edge storage is asked to
        /// add the span to the edge storage, with any associated audio following when that call
        /// returns true. Without both storages a not-recording failure dialog is shown.
        /// </summary>
        internal async void ExecuteAddClipToDefaultStorageCommand(TrimmedClipModel clip)
        {
            // LOGIC for adding to Default Storage (aka Edge Storage)

            // No matter where the clip is from, grab the data source representing clip
            try
            {
                if (clip?.DataSource == null && clip?.DataSourceID != null)
                    clip.DataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(clip.DataSourceID);
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }

            // Default Storage is currently Edge Storage
            if (clip?.DataStorageSource == StorageSource.SystemDefault)
            {
                try
                {
                    var storages = await clip?.DataSource?.GetAllDataStoragesAsync();

                    var edgeStorage = storages?.FirstOrDefault(ds => ds.DataStorageType == DataStorageType.Edge);
                    var centralStorage = storages?.FirstOrDefault(ds => ds.DataStorageType != DataStorageType.Edge);
                    if (centralStorage != null && edgeStorage != null)
                    {
                        PendingClipDownloads.Add(clip);
                        ShowAddNewClipDialog(ClipDownloadStatus.Pending).RunAsync(); // Do not await, fire and forget

                        if (await centralStorage.AddClipAsync(clip.DataSourceID, edgeStorage.ID, clip.Start, clip.End))
                        {
                            await AddAssociatedAudioClipIfPresentToDefaultStorageAsync(clip, edgeStorage, centralStorage);
                        }
                         
                    }
                    else
                    {
                        ShowAddNewClipDialog(ClipDownloadStatus.FailureNotRecording).RunAsync(); // Do not await, fire and forget
                    }
                }
                catch (Exception ex)
                {
                    // A thrown request takes the clip out of the pending queue so a later message
                    // cannot match it.
                    PendingClipDownloads.Remove(clip);
                    Log.DebugException(ex);
                }
            }
        }

        /// <summary>
        /// Copies the audio data source tied to the clip, over the same start and end, to the same
        /// edge storage, using the storage passed as defaultStorage; errors are logged and never
        /// rethrown.
        /// </summary>
        private async Task AddAssociatedAudioClipIfPresentToDefaultStorageAsync(TrimmedClipModel clip, ISerDataStorage edgeStorage, ISerDataStorage defaultStorage)
        {
            try
            {
                var audioDataSourceId = clip.DataSource?.GetAudioDataSourceId();
                if (audioDataSourceId != null)
                {
                    await defaultStorage.AddClipAsync(audioDataSourceId, edgeStorage.ID, clip.Start, clip.End);
                }
            }
            catch (Exception ex)
            {
                // Do not throw for any reason, this is simply for backing up any supplemental audio clips
                Log.DebugException("Unable to download associated audio clip for " + clip.DataSourceID, ex);
            }
        }

        /// <summary>
        /// Runs on the dispatcher. The first pending clip with the message's data source ID is
        /// taken, without comparing times; the success dialog is shown, that trimmed clip is
        /// deleted and dequeued, and clips for the data source are reloaded. Messages with no
        /// matching pending clip are ignored.
        /// </summary>
        public void ClipAddedMessageReceived(ClipAddedMessage msg)
        {
            Log.Debug(msg.DataSourceID);
            _dispatcher.Dispatch(
                async () =>
                {
                    var clip = PendingClipDownloads.FirstOrDefault(clip => string.Equals(msg.DataSourceID, clip.DataSourceID));
                    if (clip == null)
                        return;

                    try
                    {
                        ShowAddNewClipDialog(ClipDownloadStatus.Success).RunAsync();
                        
                        // Delete the trimmed clip
                        ExecuteDeleteExportClipCommand(clip);
                        PendingClipDownloads.Remove(clip);

                        // Reload clips
                        await ReloadClipsAsync(msg.DataSourceID);
                    }
                    catch (Exception ex)
                    {
                        Log.DebugException(ex);
                    }

                });
        }

        /// <summary>
        /// Runs on the dispatcher at Normal priority, closing and cleaning up any earlier dialog
        /// first so only one is tracked. Each status maps to a header and description; a status
        /// matched by no case leaves both texts null.
        /// </summary>
        private async Task ShowAddNewClipDialog(ClipDownloadStatus downloadStatus)
        {
            await _dispatcher.InvokeAsync(() =>
            {
                if (_currentAddNewClipDialog != null)
                {
                    _currentAddNewClipDialog.CloseDialogCommand.Execute(null);
                    _currentAddNewClipDialog.Cleanup();
                    _currentAddNewClipDialog = null;
                }

                string headerText = null;
                string descriptionText = null;

                switch (downloadStatus)
                {
                    case ClipDownloadStatus.Pending:
                        headerText = PhoenixStrings.AddNewClipDialogHeader;
                        descriptionText = PhoenixStrings.AddNewClipDialogDescription;
                        break;
                    case ClipDownloadStatus.Success:
                        headerText = PhoenixStrings.AddNewClipDialogSuccessHeader;
                        descriptionText = PhoenixStrings.AddNewClipDialogSuccessDescription;
                        break;
                    case ClipDownloadStatus.Failure:
                        headerText = PhoenixStrings.AddNewClipDialogFailedHeader;
                        descriptionText = PhoenixStrings.AddNewClipDialogFailedDescription;
                        break;
                    case ClipDownloadStatus.FailureNotRecording:
                        headerText = PhoenixStrings.AddNewClipDialogFailedHeader;
                        descriptionText = PhoenixStrings.AddNewClipDialogFailedNotRecordingDescription;
                        break;
                }
                _currentAddNewClipDialog = new AddNewClipDialogViewModel(_globalWindowManager, headerText, descriptionText);

                Log.Debug($"Showing \"{headerText}\"");
                _globalWindowManager.ShowAddNewClipDialog(_currentAddNewClipDialog);
                Log.Debug($"Finished showing \"{headerText}\"");
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Clears cached clips for the data source, then re-requests clips for each video cell
        /// showing it, or for every video cell when the ID is null or empty. The tab reload happens
        /// at most once, after the loop.
        /// </summary>
        private async Task ReloadClipsAsync(string dataSourceID)
        {
            // Clear cache and force reload on all relevant clips downloaded
            await _clipManager.ClearClipCache(dataSourceID);

            // If we overtake an existing cell that is currently using default data interfaces we will
            // need to reload the tab (yikes but that should be a fairly rare use case, can't seem to
            // easily repro it).  The initial thought was to only re-request clips for the type, but
            // in practice, for ai sensor streams at least, this causes a lot of issues (with ai data either
            // being empty or holes in incoming data, etc.)
            bool updateInterfaces = false;

            // The cell list is copied before the awaits inside the loop.
            foreach (var videoCell in _viewModel.CellViewModels.OfType<VideoCellViewModelBase>().ToList())
            {
                if (!string.IsNullOrEmpty(dataSourceID))
                {
                    if (!string.Equals(dataSourceID, videoCell.DataSource?.ID))
                    {
                        continue;
                    }
                }

                var wasUsingDefaultInterfaces = videoCell.IsUsingDefaultDataInterfaces;

                await videoCell.DataSourceViewModel.RequestClipsAsync();

                // If this clip was one downloaded from central, we need to update
                if ((videoCell.SelectedDataStorageSource == StorageSource.Central) ||
                    (videoCell.SelectedDataStorageSource == StorageSource.SystemDefault) ||
                    (videoCell.SelectedDataStorageSource == StorageSource.Edge))
                {
                    if (wasUsingDefaultInterfaces)
                    {
                        if (videoCell.DataSourceViewModel.Clips.FirstOrDefault()?.SerClip?.DataInterfaces?.Count > 0)
                        {
                            Log.Debug($"Received first {videoCell.DataSourceViewModel.Clips.Count} clips for {dataSourceID}, resetting data interfaces");
                            updateInterfaces = true;
                        }
                    }
                }
            }

            // If necessary, remove and re-add the cells causing them to reload interfaces
            if (updateInterfaces)
            {
                await _viewModel.ReloadTabAsync();
            }
        }

        /// <summary>
        /// Shows the failure dialog for the first pending clip with the message's data source ID;
        /// the pending entry stays in the queue.
        /// </summary>
        public void ClipFailedMessageReceived(ClipFailedMessage msg)
        {
            Log.Debug(msg.DataSourceID);
            _dispatcher.Dispatch(() =>
            {
                var clip = PendingClipDownloads.FirstOrDefault(clip => string.Equals(msg.DataSourceID, clip.DataSourceID));
                if (clip == null)
                    return;

                ShowAddNewClipDialog(ClipDownloadStatus.Failure).RunAsync();
            });
        }

        /// <summary>
        /// Decides whether a clip may join the current playlist: true when the playlist is empty;
        /// false when the clip's data source cannot be resolved; true when its SystemId matches any
        /// playlist data source's SystemId. Otherwise it must match the cached system ID of some
        /// playlist data source's client and have an API version of at least SERENITY_VERSION_55.
        /// </summary>
        private async Task<bool> CheckClipMember(TrimmedClipModel clip)
        {
            if (!(_viewModel?.ExportViewModel?.ExportPlaylist?.Clips?.Any() ?? false))
                return true;

            // Data sources that still fail to load stay null and are left out of the comparison
            // below.
            foreach (var c in _viewModel.ExportViewModel.ExportPlaylist.Clips.Where(c => c.DataSource == null))
            {
                try
                {
                    c.DataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(c.DataSourceID);
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }

            //not sure if the last clip has member or not
            if (clip.DataSource == null)
            {
                try
                {
                    clip.DataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(clip.DataSourceID);
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            }

            //clips were downloaded and still didn't get the data source. just let it go
            if (clip.DataSource == null)
                return false;

            var dataSources = _viewModel.ExportViewModel.ExportPlaylist.Clips
                .Where(c => c.DataSource != null)
                .Select(c => c.DataSource)
                .ToList();

            if (dataSources.Select(d => d.SystemId).ToHashSet().Contains(clip.DataSource.SystemId))
            {
                return true;
            }
            else
            {
                if (!dataSources.Select(d => d.Client.CachedSystem.ID).ToHashSet().Contains(clip.DataSource.SystemId))
                {
                    return false;
                }

                return clip.DataSource.ApiVersion >= SerConstants.SERENITY_VERSION_55;
            }
        }

        /// <summary>
        /// Runs the membership check on the thread pool and waits for its result, showing a
        /// multiple-sites error dialog when it fails.
        /// </summary>
        private bool CanAddExportClipToPlaylist(TrimmedClipModel clip)
        {
            if (clip == null || _viewModel == null || _viewModel.ExportViewModel == null)
                return false;

            var task = Task.Run(async () =>
            {
                return await CheckClipMember(clip);
            });

            if (!task.Result)
            {
                _globalWindowManager.ShowConfirmationDialog(new ConfirmationDialogViewModel(
                            PhoenixStrings.NoExportAllowedFromMultipleSitesErrorTitle,
                            PhoenixStrings.NoExportAllowedFromMultipleSitesErrorMessage,
                            new DialogButtonCancel(PhoenixStrings.OkButton)));
                return false;
            }

            return true;
        }

        internal bool CanExecuteDeleteExportClipCommand(TrimmedClipModel clip)
        {
            return _viewModel.UserCanExport && !_viewModel.UserIsPreviewingExportClip;
        }

        /// <summary>
        /// Removes the clip from both timeline collections when present. If it is an export clip in
        /// the playlist, any retrim window is cancelled first when this is a retrim tab, then the
        /// playlist's delete command is given a one-item list.
        /// </summary>
        internal virtual void ExecuteDeleteExportClipCommand(TrimmedClipModel clip)
        {
            Log.Debug(clip.ToString());
            if (_viewModel.TrimmedClips.Contains(clip))
                _viewModel.TrimmedClips.Remove(clip);

            if(_viewModel.AllTimelineClips.Contains(clip))
                _viewModel.AllTimelineClips.Remove(clip);


            ExportClipModel exportClip = clip as ExportClipModel;
            if (exportClip != null && _viewModel.ExportViewModel.ExportPlaylist.Clips.Contains(exportClip))
            {
                IList<ExportClipModel> exportClips = new List<ExportClipModel>();
                exportClips.Add(exportClip);

                if (IsRetrimTab)
                {
                    _viewModel.ExportViewModel.CancelRetrimWindowCommand.Execute(null);
                }
                _viewModel.ExportViewModel.DeleteClipCommand.Execute(exportClips);

            }

        }

        /// <summary>
        /// Requires the range-change right and an export view model to add to.
        /// </summary>
        internal bool CanExecuteAddExportClipToPlaylistCommand(TrimmedClipModel clip)
        {
            return _viewModel.UserCanChangeRange && _viewModel.ExportViewModel != null;
        }

        /// <summary>
        /// After the playlist check and a blocking lookup of a missing data source, the playlist
        /// creates a saved export clip named after the data source at the clip's start. Its
        /// estimate is fetched and it is put on the timeline before the trimmed original is
        /// deleted.
        /// </summary>
        internal async void ExecuteAddExportClipToPlaylistCommand(TrimmedClipModel clip)
        {
            Log.Debug(clip.ToString());


            if (!CanAddExportClipToPlaylist(clip))
                return;

            if (clip.DataSource == null && !string.IsNullOrEmpty(clip.DataSourceID))
            {
                var t = Task.Run(async () =>
                {
                    return await _securityManager.Repository.DataSources.GetDataSourceAsync(clip.DataSourceID);
                });
                clip.DataSource = t.Result;
            }


            var savedClip = _viewModel.ExportViewModel.AddTrimmedClip(clip, _securityManager);
            savedClip.DataSourceName = clip.DataSource.GetNameAtDate(clip.Start);

            //check Clip export permission and if has permission, get memberEstimteExport
            await GetExportEstimateAsync(savedClip);

            //update AllTimelineClips collection ExportClipModel after add to playlist
            _viewModel.AllTimelineClips.Add(savedClip);

            ExecuteDeleteExportClipCommand(clip);

        }

        /// <summary>
        /// Anything other than Mouseover is reset to the toggled mode, so mouse over the trim area
        /// keeps its mode while the rest of the timeline follows the toggle.
        /// </summary>
        internal void ExecuteTimelineMouseMoveCommand(MouseEventArgs e)
        {
            // Only change to toggle when mouseover
            if (_viewModel.CurrentClipTrimMode != ClipTrimMode.Mouseover)
                _viewModel.CurrentClipTrimMode = _viewModel.ToggledClipTrimMode;
        }

        /// <summary>
        /// A leave event can fire while the pointer is still inside the bounds; the mode drops to
        /// Normal only when it is truly outside.
        /// </summary>
        internal void ExecuteTimelineMouseLeaveCommand(MouseEventArgs e)
        {
            if (!DragHelper.IsMouseInBounds(e.Source as FrameworkElement))
            {
                _viewModel.CurrentClipTrimMode = ClipTrimMode.Normal;
            }
        }

        /// <summary>
        /// Marks the trim area as hovered; its leave handler restores the toggled mode.
        /// </summary>
        internal void ExecuteClipTrimAreaMouseMoveCommand(MouseEventArgs e)
        {
            _viewModel.CurrentClipTrimMode = ClipTrimMode.Mouseover;
        }

        internal void ExecuteClipTrimAreaMouseLeaveCommand(MouseEventArgs e)
        {
            _viewModel.CurrentClipTrimMode = _viewModel.ToggledClipTrimMode;
        }

        /// <summary>
        /// With the toggle at Normal and range changes allowed, the lower half of the cell grid
        /// shows Mouseover. Example: height 40 gives Mouseover for Y from 20 up to but not
        /// including 40, and the toggled mode above that.
        /// </summary>
        internal void ExecuteTimelineClipsCellMouseMoveCommand(MouseEventArgs e)
        {
            //Only change for largest item
            if (_viewModel.ToggledClipTrimMode == ClipTrimMode.Normal && _viewModel.UserCanChangeRange)
            {
                var grid = e.Source as Grid;
                if (grid != null)
                {
                    var height = grid.ActualHeight;
                    var height1 = height / 2;

                    var relPt = e.GetPosition(grid);
                    if (relPt.Y >= height1 && relPt.Y < height)
                        _viewModel.CurrentClipTrimMode = ClipTrimMode.Mouseover;
                    else
                        _viewModel.CurrentClipTrimMode = _viewModel.ToggledClipTrimMode;
                }
            }
        }

        internal void ExecuteTimelineClipsCellMouseLeaveCommand(MouseEventArgs e)
        {
            _viewModel.CurrentClipTrimMode = _viewModel.ToggledClipTrimMode;
        }

        /// <summary>
        /// Runs when a clip container loads during an add; only the container whose content is the
        /// selected clip continues. It turns the add into a modify by capturing the mouse on the
        /// Border inside that container's RightThumb, so later moves report a non-left thumb and
        /// resize the right edge. It sets resize mode and cursor and shows the overlay with true,
        /// which marks the edit as START.
        /// </summary>
        internal void ExecuteExportClipLoadedCommand(object sender)
        {
            if(_viewModel.UserIsAddingExportClip)
            {
                // Don't do this for all clips (loops through all clips currently and causes issues on occasion)
                bool isSelected = false;

                var panel = sender as Panel;
                var contentPresenter = panel?.TemplatedParent as ContentPresenter;
                if (contentPresenter != null)
                {
                    if (contentPresenter.Content == _viewModel.SelectedTimelineClip)
                        isSelected = true;
                }

                if (!isSelected)
                    return;
                
                // If so, reset and set up rendering 
                _viewModel.UserIsAddingExportClip = false;
                
                Border border = null;
                if (panel != null)
                {
                    FrameworkElement thumb = null;
                    foreach(var child in panel.Children)
                    {
                        var item = child as FrameworkElement;
                        if(item != null && string.Equals(item.Name, "RightThumb"))
                        {
                            thumb = item;
                            break;
                        }
                    }

                    if(thumb != null)
                        border = thumb.FindVisualChildren<Border>().FirstOrDefault();
                }

                // Without the thumb's border the adding flag is already cleared but no modify
                // begins, so the new clip keeps its one-second size.
                if (border == null)
                {
                    Log.Debug("null source");
                    return;
                }
                        
                _viewModel.UserIsModifyingExportClip = true;
                border.CaptureMouse();
                SetMouseControls(panel);

                _viewModel.CurrentClipTrimMode = ClipTrimMode.Resize;
                CursorHelper.OverrideCursor(CursorHelper.HorizontalScaleCursor);

                //Show trim edit adorner
                ShowTrimEditAdorner(_viewModel.SelectedTimelineClip, true);
            }
        }
    }
}
