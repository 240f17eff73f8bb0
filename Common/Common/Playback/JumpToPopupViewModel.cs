using System;

namespace Dranetia.Phoenix.Common.Playback
{
    /// <summary>
    /// The "jump to time" popup of the playback controls: the time picked and whether its "current time" button has the
    /// keyboard focus (a joystick press then jumps to now).
    /// </summary>
    public class JumpToPopupViewModel : NotifyPropertyChangedBase
    {
        private DateTime _timestamp = DateTime.Now;
        private bool _isCurrentTimeButtonKeyboardFocused;

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { Set(ref _timestamp, value); }
        }

        public bool IsCurrentTimeButtonKeyboardFocused
        {
            get { return _isCurrentTimeButtonKeyboardFocused; }
            set { Set(ref _isCurrentTimeButtonKeyboardFocused, value); }
        }
    }
}
