/*
 * Draws recorded clips as coloured rectangles: video and pixel-search clips go on the scrubber's
 * clips canvas, and audio clips on the audio canvas. DrawClips merges the view model's clips with
 * the scrubber's pixel-search clips. It hands each one to DrawClip, which maps the clip's times to
 * pixels, chooses the vertical placement by kind, and tags the rectangle with its model. Fill
 * colour and z-order both come from the clip kind, so higher-ranked kinds paint over lower ones
 * where they overlap. DrawClips also colours the start cap to match a clip covering the range
 * start. RemovePixelSearchClips and AdjustClipHeightsForExpandedState act on rectangles already
 * drawn, identified through their Tag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.View
{
    public class ClipDrawHelper : ScrubberHelperUI
    {
        #region Private members

        private readonly Canvas _clipsCanvas;
        private readonly Canvas _audioClipsCanvas;
        private readonly double _rectangleHeight;
        private readonly double _lowFramerateHeight;
        private readonly double _audioHeight;
        private readonly double _pixelSearchHeight;
        /// <summary>
        /// In the collapsed state, low-framerate rectangles are raised by this many pixels; see
        /// GetLowFramerateCanvasTop.
        /// </summary>
        private readonly double _collapsedLowFramerateAdjustment = 3d; // This is the height that was cut off from low framerate clips in expanded state vs. collapsed
        private readonly Brush _alarmBrush;
        private readonly Brush _timedBrush;
        private readonly Brush _motionBrush;
        private readonly Brush _analyticBrush;
        private readonly Brush _manualBrush;
        private readonly Brush _eventBrush;
        private readonly Brush _noRecordedBrush;
        private readonly Brush _audioBrush;
        private readonly Brush _pixelSearchBrush;
        private readonly Brush _pixelSearchStrokeBrush;

        #endregion

        public ClipDrawHelper(PlaybackScrubberV2 playbackScrubber)
            : base(playbackScrubber)
        {

            _clipsCanvas = PlaybackScrubber.clipsCanvas;
            _audioClipsCanvas = PlaybackScrubber.audioClipsCanvas;

            // These are direct casts, so a missing resource, or one that is not a double, throws
            // and the helper is never built.
            _rectangleHeight = (double)FindResource("TrackBarExpandedHeight");
            _lowFramerateHeight = (double)FindResource("TrackBarLowFramerateHeight");
            _audioHeight = (double)FindResource("TrackBarAudioHeight");
            _pixelSearchHeight = (double)FindResource("TrackBarPixelSearchHeight");

            _alarmBrush = FindResource("ClipTypeAlarmBrush") as Brush;
            _timedBrush = FindResource("ClipTypeTimedBrush") as Brush;
            _motionBrush = FindResource("ClipTypeMotionBrush") as Brush;
            _manualBrush = FindResource("ClipTypeManualBrush") as Brush;
            _analyticBrush = FindResource("ClipTypeAnalyticBrush") as Brush;
            _eventBrush = FindResource("ClipTypeEventBrush") as Brush;
            _noRecordedBrush = FindResource("ScrubberNoRecordedVideoBackgroundBrush") as Brush;
            _audioBrush = FindResource("ClipTypeAudioBrush") as Brush;
            _pixelSearchBrush = FindResource("ClipTypePixelSearchBrush") as Brush;
            _pixelSearchStrokeBrush = FindResource("ColorD3Brush") as Brush;
        }

        public void DrawClips()
        {
            // Without a start cap, no clips are drawn at all.
            if (PlaybackScrubber.startCap == null)
            {
                Log.Debug("null startCap");
                return;
            }

            // Default to no clips.
            PlaybackScrubber.startCap.Fill = _noRecordedBrush;

            if (ViewModel != null && ViewModel.Clips != null)
            {
                try
                {
                    // Union drops duplicate clips under default equality. ToList snapshots the
                    // merged set before drawing.
                    var twoStreamClips = ViewModel.Clips;
                    var pixelSearchClips = PlaybackScrubber.PixelSearchClips;

                    // Handle standard clips
                    foreach (IClipModel model in twoStreamClips.Union(pixelSearchClips ?? Enumerable.Empty<ClipModelBase>()).ToList())
                    {
                        DrawClip(model);
                    }
                }
                catch (Exception e)
                {
                    Log.DebugException(e);
                }
            }
        }

        public void RemovePixelSearchClips()
        {
            // Pixel-search rectangles are found through their Tag. The list is snapshotted before
            // removal so the canvas is not changed while being enumerated.
            var clipsToRemove = _clipsCanvas.Children.OfType<Rectangle>().Where(r => r.Tag is PixelSearchClipModel).ToList();
            foreach (var clip in clipsToRemove)
            {
                _clipsCanvas.Children.Remove(clip);
            }
        }

        public void AdjustClipHeightsForExpandedState(bool isExpanded)
        {
            // Audio models are excluded even when their framerate is Low, because audio keeps its
            // bottom-aligned placement.
            var lowFramerateClips = _clipsCanvas.Children.OfType<Rectangle>()
                .Where(r => r.Tag is IClipModel && ((IClipModel)r.Tag).Framerate == RecordFramerate.Low && !(r.Tag is AudioClipModel));
            var newTopPosition = GetLowFramerateCanvasTop(isExpanded);
            foreach(var rect in lowFramerateClips)
            {
                // Adjust down (lower framerates need to be positioned lower than normal clips)
                Canvas.SetTop(rect, newTopPosition);
            }
        }

        #region PRIVATE
        private void DrawClip(IClipModel model)
        {
            if (ViewModel == null || PlaybackScrubber == null || model == null)
            {
                return;
            }

            try
            {
                Rectangle rectangle = new Rectangle();

                double left = PlaybackScrubber.DateTimeToPixel(model.StartTime);
                double right = PlaybackScrubber.DateTimeToPixel(model.EndTime);
                Canvas.SetLeft(rectangle, left);
                rectangle.Width = right - left;

                // Audio is checked first and low framerate second. A low-framerate pixel-search
                // clip therefore gets low-framerate placement, but keeps the pixel-search fill and
                // z-index.
                if (model is AudioClipModel)
                {
                    // The audio strip is aligned to the bottom of the full clip height.
                    Canvas.SetTop(rectangle, _rectangleHeight - _audioHeight);
                    rectangle.Height = _audioHeight;
                    _audioClipsCanvas.Children.Add(rectangle);
                }
                else if (model.Framerate == RecordFramerate.Low)
                {
                    var top = GetLowFramerateCanvasTop(ViewModel.IsExpanded);
                    Canvas.SetTop(rectangle, top);
                    rectangle.Height = _lowFramerateHeight;
                    _clipsCanvas.Children.Add(rectangle);
                }
                else if (model is PixelSearchClipModel)
                {
                    // A top of -1 with a 1-pixel stroke lets the outline sit just above the track.
                    Canvas.SetTop(rectangle, -1);
                    rectangle.Height = _pixelSearchHeight;
                    rectangle.Stroke = _pixelSearchStrokeBrush;
                    rectangle.StrokeThickness = 1;
                    _clipsCanvas.Children.Add(rectangle);
                }
                else
                {
                    Canvas.SetTop(rectangle, 0);
                    rectangle.Height = _rectangleHeight;
                    _clipsCanvas.Children.Add(rectangle);
                }

                // The model in Tag is what RemovePixelSearchClips and
                // AdjustClipHeightsForExpandedState inspect later.
                rectangle.Tag = model;
                rectangle.Fill = GetClipBackground(model);

                Panel.SetZIndex(rectangle, GetClipZIndex(model));

                // Update "no recorded video" rectangle if this clip includes current time.
                if (ViewModel.StartRange >= model.StartTime && ViewModel.StartRange <= model.EndTime)
                {
                    PlaybackScrubber.startCap.Fill = rectangle.Fill;
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        /// Audio and pixel-search kinds take precedence over ClipType. Timed and any unlisted type
        /// fall back to the timed brush.
        /// </summary>
        private Brush GetClipBackground(IClipModel model)
        {
            if (model is AudioClipModel)
                return _audioBrush;
            if (model is PixelSearchClipModel)
                return _pixelSearchBrush;

            switch (model.ClipType)
            {
                case ClipType.Alarm:
                    return _alarmBrush;
                case ClipType.Motion:
                    return _motionBrush;
                case ClipType.Manual:
                    return _manualBrush;
                case ClipType.Analytic:
                    return _analyticBrush;
                case ClipType.Event:
                    return _eventBrush;
                case ClipType.Timed:
                default:
                    return _timedBrush;
            }
        }

        /// <summary>
        /// Higher values draw on top. The order from top down is pixel search, audio, alarm,
        /// motion, analytic, event, manual, then timed and any other type.
        /// </summary>
        private int GetClipZIndex(IClipModel model)
        {
            if (model is PixelSearchClipModel)
            {
                return 7;
            }
            if (model is AudioClipModel)
            {
                return 6;
            }
            switch (model.ClipType)
            {
                case ClipType.Alarm:
                    return 5;
                case ClipType.Motion:
                    return 4;
                case ClipType.Analytic:
                    return 3;
                case ClipType.Event:
                    return 2;
                case ClipType.Manual:
                    return 1;
                case ClipType.Timed:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Aligns low-framerate clips to the bottom of the track, lifted by the adjustment when
        /// collapsed. Example: with a track height of 20 and a low-framerate height of 12, the top
        /// is 8 when expanded and 5 when collapsed.
        /// </summary>
        private double GetLowFramerateCanvasTop(bool isTimelineExpanded)
        {
            var collapsedHeight = isTimelineExpanded ? 0 : _collapsedLowFramerateAdjustment;
            return _rectangleHeight - _lowFramerateHeight - collapsedHeight;
        }

        #endregion
    }
}
