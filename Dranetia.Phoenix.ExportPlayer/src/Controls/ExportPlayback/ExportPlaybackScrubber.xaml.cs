/*
 * Adapts the shared playback scrubber to exported clips. It draws the bound clips as ranges on the
 * track, uses a duration-based ruler, and hides the scope selector and the live area. Initialize
 * supplies the knob drag helper and the clickable element, then runs the base initialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Playback.Scrubber.View;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.Controls.ExportPlayback
{
    public class ExportPlaybackScrubber : PlaybackScrubberBase
    {
        /// <summary>
        /// Registered as a dependency property so the clip collection can be data-bound;
        /// DrawAdditionalObjects reads it on each draw.
        /// </summary>
        public static readonly DependencyProperty ClipsToDrawProperty = DependencyProperty.Register( "ClipsToDraw",
            typeof( ReadOnlyObservableCollection<ExportClipModel> ),
            typeof( ExportPlaybackScrubber ) );


        private readonly SimpleClipDrawHelper _clipDrawHelper;
        private KnobDragHelper _knobDragHelper;

        public ExportPlaybackScrubber()
        {
            // FindResource throws when a key cannot be resolved, so both resources must be
            // available when the scrubber is constructed.
            _clipDrawHelper = new SimpleClipDrawHelper( this, (Color)FindResource( "ColorStatusA" ), (double)FindResource( "TrackBarExpandedHeight" ) );

            IsScopeSelectorVisible = false;
            // A zero width leaves no room on the track for a live area.
            LiveAreaWidth = 0.0;
        }

        protected override void Initialize()
        {
            _knobDragHelper = new KnobDragHelper( this, knob );
            // The same KnobDragHelper instance is stored in both fields.
            _dragHelper = _knobDragHelper;

            _clickableElement = knobAndTooltipWrapper;
            base.Initialize();
        }

        public override double ViewPortWidth
        {
            get
            {
                // Takes a fixed 18 pixels off the base width; for example, a base width of 500
                // gives 482.
                return base.ViewPortWidth - 18;
            }
        }

        public ReadOnlyObservableCollection<ExportClipModel> ClipsToDraw
        {
            get
            {
                return (ReadOnlyObservableCollection<ExportClipModel>)GetValue( ClipsToDrawProperty );
            }
            set
            {
                SetValue( ClipsToDrawProperty, value );
            }
        }

        protected override RulerHelper CreateRulerHelper()
        {
            return new DurationRulerHelper( this );
        }

        protected override void DrawAdditionalObjects()
        {
            _clipDrawHelper.DrawClips( ClipsToDraw.ToDateTimeRanges() );
        }

        protected override double CalculateKnobCanvasWidth()
        {
            double value = base.CalculateKnobCanvasWidth();

            // Negative widths are clamped, so a base result of -12 becomes 0.
            return value >= 0 ? value : 0;
        }

        protected override DateTime GetDrawRulerStart()
        {
            // Converts the current horizontal scroll offset to a time, so the ruler labels follow
            // the scrolled position.
            return PixelToDateTime( scroller.HorizontalOffset );
        }
    }
}
