/*
 * Draws the export clip trim adorners on the timeline and zooms when the edge being trimmed leaves
 * the visible time span. Assigning new data to ExportClipEdit converts its start and end times to
 * canvas pixels and redraws the edit adorner, plus the saved one when saved bounds exist. It then
 * schedules a zoom check on that edge through a 500 ms debouncer, while assigning null hides both
 * adorners. Initialize must supply the canvas and both adorners before ExportClipEdit first
 * changes, because both branches use them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Tab.Investigation;

namespace Dranetia.Phoenix.UI.Core.Components.TimelineControl
{
    public class TimelineExportHelper
    {
        private readonly IActionDelayer _positionChangedDelayer =
            new ActionDelayer(TimeSpan.FromMilliseconds(500.0), true, true);
        private readonly TimelineScrollViewer _timelineScrollViewer;
        private Canvas _viewportCanvas;
        private ExportClipEditInfo _exportClipEdit;
        private ExportClipEditAdornerControl _exportClipSavedAdorner;
        private ExportClipEditAdornerControl _exportClipEditAdorner;
        /// <summary>
        /// True while an edit is shown; TrimPositionChanged acts only when this is set and a trim
        /// time is known.
        /// </summary>
        private bool _dragStarted;
        private DateTime? _trimPosition;

        public TimelineExportHelper(TimelineScrollViewer timelineScrollViewer)
        {
            _timelineScrollViewer = timelineScrollViewer;
        }

        public ExportClipEditInfo ExportClipEdit
        {
            get { return _exportClipEdit; }
            // ExportClipEditInfo.IsEqual decides whether the value is new. An equal value keeps
            // the stored object and only re-checks the trim position immediately, without the
            // debounce.
            set
            {
                if (!ExportClipEditInfo.IsEqual(_exportClipEdit, value))
                {
                    _exportClipEdit = value;
                    HandleExportClipEditAdorner();
                }
                else
                {
                    TrimPositionChanged();
                }
            }
        }

        public void Initialize(Canvas viewportCanvas,
                               ExportClipEditAdornerControl savedAdorner,
                               ExportClipEditAdornerControl editAdorner)
        {
            _viewportCanvas = viewportCanvas;
            _exportClipSavedAdorner = savedAdorner;
            _exportClipEditAdorner = editAdorner;
        }

        private void HandleExportClipEditAdorner()
        {
            if (ExportClipEdit is ExportClipEditInfo)
            {
                _dragStarted = true;

                double editStart = _timelineScrollViewer.Ruler.DateTimeToPixel(ExportClipEdit.Start, _viewportCanvas);
                double editEnd = _timelineScrollViewer.Ruler.DateTimeToPixel(ExportClipEdit.End, _viewportCanvas);
                // The adorner spans one pixel beyond each end of the edit range.
                _exportClipEditAdorner.DrawAdorner(ExportClipEdit.ExportClipControl,
                                                   _viewportCanvas,
                                                   editStart - 1,
                                                   editEnd + 1,
                                                   ExportClipEdit.EditType);

                // The saved adorner is hidden first and redrawn only when both SavedStart and
                // SavedEnd have values.
                _exportClipSavedAdorner.Visibility = Visibility.Hidden;

                if ((ExportClipEdit.SavedStart is DateTime) && (ExportClipEdit.SavedEnd is DateTime))
                {
                    double savedStart = _timelineScrollViewer.Ruler.DateTimeToPixel(ExportClipEdit.SavedStart.Value, _viewportCanvas);
                    double savedEnd = _timelineScrollViewer.Ruler.DateTimeToPixel(ExportClipEdit.SavedEnd.Value, _viewportCanvas);
                    _exportClipSavedAdorner.DrawAdorner(ExportClipEdit.ExportClipControl,
                                                        _viewportCanvas,
                                                        savedStart - 1,
                                                        savedEnd + 1,
                                                        null);
                }

                // The trim position follows whichever edge is being edited: End for END edits, and
                // Start for every other edit type.
                if (ExportClipEdit.EditType == ExportClipEditType.END)
                {
                    _trimPosition = ExportClipEdit.End;
                }
                else
                {
                    _trimPosition = ExportClipEdit.Start;
                }

                _positionChangedDelayer.Execute(() => TrimPositionChanged());
            }
            else
            {
                _exportClipEditAdorner.Visibility = Visibility.Hidden;
                _exportClipSavedAdorner.Visibility = Visibility.Hidden;
                _trimPosition = null;
                _dragStarted = false;
            }
        }

        /// <summary>
        /// Zooms only when the trim time is at or outside either edge of the visible time span and
        /// earlier than the current UTC time, so moving an edge past now does not zoom.
        /// </summary>
        private void TrimPositionChanged()
        {
            if (_dragStarted &&
                _trimPosition.HasValue)
            {
                var targetTime = _trimPosition.Value;
                if ((targetTime <= _timelineScrollViewer.ViewportStartTime) ||
                    (targetTime >= _timelineScrollViewer.ViewportEndTime))
                {
                    if (targetTime < DateTime.UtcNow)
                    {
                        Log.Debug($"{_timelineScrollViewer.ViewportStartTime.ToLocalTime()} <-> {targetTime.ToLocalTime()} <-> {_timelineScrollViewer.ViewportEndTime.ToLocalTime()}");
                        _timelineScrollViewer.DoZoom(null, false);
                    }
                }
            }
        }
    }
}
