using Dranetia.Phoenix.Common.Logging;
using System;
using System.Windows.Threading;
using WindowsInput;
using WindowsInput.Native;

namespace Dranetia.Phoenix.UI.Playback
{
    /// <summary>
    /// Emulates a key press depending on a modifier key press.  It manages
    /// keyboard events for the combination of:
    /// 
    /// modifierKeyCode + keyCode.
    /// 
    /// The key repeat (for both the modifier and the normal key) is also
    /// manually implemented to work-around a limitation of the .NET
    /// framework which throws away pressed key events in the management
    /// of a repeated key.
    /// </summary>
    internal class KeyManager
    {
        /// <summary>
        /// Auto-repeat starts 400 ms after the first press and then fires every 100 ms unless
        /// another interval is given.
        /// </summary>
        private static readonly TimeSpan RepeatStartDelay = TimeSpan.FromMilliseconds(400);
        private static readonly TimeSpan DefaultRepeatInterval = TimeSpan.FromMilliseconds(100);

        private readonly VirtualKeyCode _modifierKeyCode;
        private readonly VirtualKeyCode _keyCode;
        private readonly TimeSpan _repeatInterval;
        private bool _isKeyDown;
        private readonly KeyboardSimulator _keyboardSimulator;
        private readonly DispatcherTimer _repeatTimer;

        /// <summary>
        /// The modifier is pressed and released around each key stroke, not held between repeats.
        /// </summary>
        public KeyManager(VirtualKeyCode modifierKeyCode, VirtualKeyCode keyCode, TimeSpan repeatInterval = default(TimeSpan))
            : this(keyCode, repeatInterval)
        {
            _modifierKeyCode = modifierKeyCode;
        }

        public KeyManager(VirtualKeyCode keyCode, TimeSpan repeatInterval = default(TimeSpan))
        {
            _keyCode = keyCode;
            // A zero interval is taken as "not given" and means the 100 ms default.
            _repeatInterval = repeatInterval == default(TimeSpan) ? DefaultRepeatInterval : repeatInterval;
            _isKeyDown = false;
            _keyboardSimulator = new KeyboardSimulator(new InputSimulator());
            // Input priority makes repeats run with keyboard work on the dispatcher thread.
            _repeatTimer = new DispatcherTimer(DispatcherPriority.Input);
            _repeatTimer.Tick +=
                (sender, args) =>
                {
                    Log.Debug($"{_keyCode.ToString()} Repeat");
                    // The first tick uses the start delay; after that the timer runs at the repeat
                    // interval.
                    _repeatTimer.Interval = _repeatInterval;
                    PressIt();
                };
        }

        public void KeyDown()
        {
            if (_isKeyDown)
            {
                // ignore repeats, we have to do this ourselves because
                // KeyDown events are thrown away if the control isn't
                // displayed
                return;
            }

            Log.Debug($"{_keyCode} KeyDown");
            _isKeyDown = true;
            PressIt();
            _repeatTimer.Interval = RepeatStartDelay;
            _repeatTimer.IsEnabled = true;
            _repeatTimer.Start();
        }

        public void KeyUp()
        {
            if (!_isKeyDown)
            {
                // ignore logically unmatched key up
                return;
            }

            Log.Debug($"{_keyCode} KeyUp");
            _isKeyDown = false;
            CancelRepeat();
        }

        private void PressIt()
        {
            // A zero key code means no modifier, as set by the one-key constructor.
            if (_modifierKeyCode == default(VirtualKeyCode))
            {
                _keyboardSimulator.KeyPress(_keyCode);
            }
            else
            {
                _keyboardSimulator.ModifiedKeyStroke(_modifierKeyCode, _keyCode);
            }
        }

        public void CancelRepeat()
        {
            _repeatTimer.Stop();
        }
    }
}
