/*
 * Scrubber view model for playback of an exported clip, whose visible range is pinned to the
 * clip's bounds. Setting ClipStart or ClipEnd recomputes StartRange, EndRange and ScopeInMinutes
 * through UpdateRange before announcing the change. Clip segments to draw live in a private
 * collection that is exposed read-only, and every change to it is queued onto the dispatcher.
 * PropertyChangedObservable republishes PropertyChanged so callers can react with Rx operators.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    public class ExportPlaybackScrubberViewModel : PlaybackScrubberBaseViewModel
    {
        private readonly ObservableCollection<ExportClipModel> _clipsToDrawInternal = new ObservableCollection<ExportClipModel>();
        private DateTime _clipStart;
        private DateTime _clipEnd;

        /// <summary>
        /// Instantiate new instance of the ExportPlaybackScrubberViewModel
        /// </summary>
        public ExportPlaybackScrubberViewModel(IDispatcher dispatcher) : base(dispatcher, null, false)
        {
            ClipsToDraw = new ReadOnlyObservableCollection<ExportClipModel>(_clipsToDrawInternal);
            // Each raised PropertyChanged becomes one item carrying the event args, and
            // subscribers filter on PropertyName themselves.
            PropertyChangedObservable = Observable.FromEventPattern<System.ComponentModel.PropertyChangedEventArgs>(this, "PropertyChanged").Select(eventPattern => eventPattern.EventArgs);
        }

        public ReadOnlyObservableCollection<ExportClipModel> ClipsToDraw { get; }

        public DateTime ClipStart
        {
            get
            {
                return _clipStart;
            }
            set
            {
                // Assigning the current value is ignored, so no range recalculation and no
                // notification happen.
                if (_clipStart != value)
                {
                    _clipStart = value;
                    UpdateRange(DateTime.Now);
                    NotifyPropertyChanged(nameof(ClipStart));
                }
            }
        }

        public DateTime ClipEnd
        {
            get
            {
                return _clipEnd;
            }
            set
            {
                if (_clipEnd != value)
                {
                    _clipEnd = value;
                    UpdateRange(DateTime.Now);
                    NotifyPropertyChanged(nameof(ClipEnd));
                }
            }
        }

        public IObservable<System.ComponentModel.PropertyChangedEventArgs> PropertyChangedObservable { get; }

        public void Redraw()
        {
            // Raises a change for Range without altering anything, which makes bound views re-read
            // the range and repaint.
            NotifyPropertyChanged(nameof(Range));
        }

        public void AddClipToDraw(ExportClipModel clip)
        {
            // The collection is changed on the dispatcher without waiting for it,
            // so a caller on a background thread cannot deadlock during a re-layout.
            Dispatcher.InvokeAsync(() =>
            {
                _clipsToDrawInternal.Add(clip);
            }, DispatcherPriority.Normal);
        }

        public void ClearClipsToDraw()
        {
            // Queued at the same priority as AddClipToDraw and never run inline on the calling
            // thread.
            Dispatcher.InvokeAsync(() =>
            {
            _clipsToDrawInternal.Clear();
            }, DispatcherPriority.Normal);
        }
        protected override void UpdateRange(DateTime rangeCenter)
        {
            // The range always follows the clip bounds. For ClipStart 10:00 and ClipEnd 10:30,
            // ScopeInMinutes is 30. If ClipEnd is not after ClipStart, for example while only
            // ClipStart has been set, the scope is 0.
            StartRange = ClipStart;
            EndRange = ClipEnd;
            if (ClipEnd > ClipStart)
            {
                ScopeInMinutes = (ClipEnd - ClipStart).TotalMinutes;
            }
            else
            {
                ScopeInMinutes = 0;
            }
        }
    }
}
