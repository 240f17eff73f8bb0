using System;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common
{
    /// <summary>
    /// The clock shown in the client's windows: while enabled, CurrentTime changes every second.
    /// </summary>
    public class LiveClock : NotifyPropertyChangedBase
    {
        public static LiveClock Instance { get; } = new LiveClock();

        private readonly DispatcherTimer _timer;
        private bool _isEnabled;

        private LiveClock()
        {
            // DispatcherTimer ticks on the dispatcher of the thread that creates it, so Instance
            // must first be touched on the UI thread.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            // This only announces the change; bindings then read DateTime.Now again.
            _timer.Tick += (s, e) => NotifyPropertyChanged(nameof(CurrentTime));
        }

        public DateTime CurrentTime => DateTime.Now;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Setting the same value again raises no notification.
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                _timer.IsEnabled = value;
                NotifyPropertyChanged(nameof(IsEnabled));
            }
        }
    }
}
