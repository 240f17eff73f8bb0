/*
 * Shared logic for G910 keyboards: it reports connect and disconnect events to the input device
 * manager and turns G and M key presses into shortcut numbers that the manager loads. The
 * constructor attaches three keyboard event handlers and then calls Connect. On connection the
 * handler blocks for about five seconds, initializes the keyboard, and only then reports the
 * connection. On each data report the keyboard parses the bytes, the first pressed M key is
 * applied, and the first pressed G key is looked up against the current M key. Shutdown disposes
 * the keyboard and clears the field, and the data handler checks that field.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

    using WpfUsbHidLibrary.Devices;

    /// <summary>
    /// Abstract. The two subclasses shown only narrow the keyboard interface that they pass to this
    /// constructor.
    /// </summary>
    public abstract class G910InputDevice : GSeriesInputDeviceBase
    {
        /// <summary>
        /// Maps each shortcut number to its (G key, M key) pair for nine G keys per M row and is
        /// handed to the base constructor. Rows start 18 apart, so numbers 10 to 18 and 28 to 36
        /// have no entry, and the table must stay the inverse of KeysToShortcutNumbers.
        /// </summary>
        private static readonly Dictionary<int, Tuple<GSeriesKeyboard.GKeys, GSeriesKeyboard.MKeys>> ShortcutNumbersToKeys = new Dictionary<int, Tuple<GSeriesKeyboard.GKeys, GSeriesKeyboard.MKeys>>()
        {
            {1, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G1, GSeriesKeyboard.MKeys.M1)},
            {2, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G2, GSeriesKeyboard.MKeys.M1)},
            {3, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G3, GSeriesKeyboard.MKeys.M1)},
            {4, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G4, GSeriesKeyboard.MKeys.M1)},
            {5, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G5, GSeriesKeyboard.MKeys.M1)},
            {6, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G6, GSeriesKeyboard.MKeys.M1)},
            {7, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G7, GSeriesKeyboard.MKeys.M1)},
            {8, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G8, GSeriesKeyboard.MKeys.M1)},
            {9, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G9, GSeriesKeyboard.MKeys.M1)},
            // after the first three sets of 3x3, M2
            {19, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G1, GSeriesKeyboard.MKeys.M2)},
            {20, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G2, GSeriesKeyboard.MKeys.M2)},
            {21, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G3, GSeriesKeyboard.MKeys.M2)},
            {22, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G4, GSeriesKeyboard.MKeys.M2)},
            {23, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G5, GSeriesKeyboard.MKeys.M2)},
            {24, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G6, GSeriesKeyboard.MKeys.M2)},
            {25, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G7, GSeriesKeyboard.MKeys.M2)},
            {26, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G8, GSeriesKeyboard.MKeys.M2)},
            {27, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G9, GSeriesKeyboard.MKeys.M2)},
            // after the second three sets of 3x3, M3
            {37, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G1, GSeriesKeyboard.MKeys.M3)},
            {38, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G2, GSeriesKeyboard.MKeys.M3)},
            {39, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G3, GSeriesKeyboard.MKeys.M3)},
            {40, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G4, GSeriesKeyboard.MKeys.M3)},
            {41, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G5, GSeriesKeyboard.MKeys.M3)},
            {42, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G6, GSeriesKeyboard.MKeys.M3)},
            {43, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G7, GSeriesKeyboard.MKeys.M3)},
            {44, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G8, GSeriesKeyboard.MKeys.M3)},
            {45, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G9, GSeriesKeyboard.MKeys.M3)}
        };

        // indexer here desided by (M-1)(18) + G
        /* 
         *          GKEY
         *         1   2   3   4   5   6   7   8   9
         *       +---+---+---+---+---+---+---+---+---+ 
         *        1 | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | 9 |
         *       + / +---+---+---+---+---+---+---+---+---+
         *    M  2 | 19| 20| 21| 22| 23| 24| 25| 26| 27|
         *       / / +---+---+---+---+---+---+---+---+---+
         *      3 | 37| 38| 39| 40| 41| 42| 43| 44| 45|
         *        |/  +---+---+---+---+---+---+---+---+---+
         */
        private static readonly int[][] KeysToShortcutNumbers = new int[][]
        {
            new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 },
            new[] { 19, 20, 21, 22, 23, 24, 25, 26, 27 },
            new[] { 37, 38, 39, 40, 41, 42, 43, 44, 45 }
        };

        /// <summary>
        /// Set to null by Shutdown once disposed, after which incoming data is logged and dropped.
        /// </summary>
        private IGSeriesKeyboard _g910;

        public static int GetShortcutNumberForGkey(GSeriesKeyboard.GKeys gkey, GSeriesKeyboard.MKeys mkey)
        {
            try
            {
                // Row and column are each the enum's integer value minus one. If M3 casts to 3 and
                // G4 to 4, this reads [2][3], which is 40, matching (3-1)*18+4.
                return KeysToShortcutNumbers[(int)mkey - 1][(int)gkey - 1];
            }
            catch (Exception e)
            {
                // An index outside the 3 by 9 table throws here. It is logged, and -1 is returned
                // so that the data handler loads nothing.
                Log.DebugException(e);
            }
            return -1;
        }

        public G910InputDevice(IInputDeviceManager deviceManager, IGSeriesKeyboard g910)
            : base(deviceManager, ShortcutNumbersToKeys)
        {
            _g910 = g910;

            // Handlers are attached before Connect so that events raised during Connect are not
            // missed.
            _g910.OnConnected += G910keyboardOnConnected;
            _g910.OnDisconnected += G910keyboardOnDisconnected;
            _g910.DataReceived += GkeyboardDataReceived;
            _g910.Connect();
        }

        public override void Shutdown()
        {
            // Only a keyboard that implements IDisposable is disposed and cleared; otherwise the
            // field stays set.
            var disposable = _g910 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                _g910 = null;
            }
        }

        public override void Mode(InputDeviceMode inputDeviceMode)
        {
            // Only stores the mode in the base class's CurrentMode; the keyboard is not told.
            CurrentMode = inputDeviceMode;
        }

        private void G910keyboardOnDisconnected()
        {
            DeviceManager.Disconnected(DeviceTypeId.G910);
        }

        /// <summary>
        /// The thread that raised the connection event is blocked for about five seconds while
        /// Initialize runs after the delay, and the manager hears of the connection only after
        /// that.
        /// </summary>
        private void G910keyboardOnConnected()
        {
            // Initializing it with a 5 second delay.
            async Task Initialize()
            {
                await Task.Delay(TimeSpan.FromSeconds(5));
                _g910.Initialize();
            }

            // Task.Run with an async delegate returns a task for the whole delegate, so Wait
            // covers both the delay and Initialize. An exception from Initialize comes out of Wait
            // as an AggregateException, and in that case Connected is not reported.
            Task.Run(Initialize).Wait();

            DeviceManager.Connected(DeviceTypeId.G910);
        }

        private void GkeyboardDataReceived(object sender, DeviceDataEventArgs args)
        {
            byte[] data = args.Data;
            // Guards against data that arrives after Shutdown has cleared the field.
            if (_g910 == null)
            {
                Log.Debug("No keyboard, but received data!");
                return;
            }

            // Must run before the pressed key lists are read, since those lists are taken from the
            // keyboard after this call.
            _g910.ProcessSpecialKeys(data);

            if (_g910.PressedMKeys.Count > 0)
            {
                // Only the first pressed M key is used, and values outside M1 to M3 fall through
                // with no action.
                switch (_g910.PressedMKeys[0])
                {
                    case GSeriesKeyboard.MKeys.M1:
                        _g910.M1On();
                        break;

                    case GSeriesKeyboard.MKeys.M2:
                        _g910.M2On();
                        break;

                    case GSeriesKeyboard.MKeys.M3:
                        _g910.M3On();
                        break;
                }
            }

            if (_g910.PressedGKeys.Count > 0)
            {
                // The first pressed G key is paired with GetMKey's current M key, which is read
                // after the M key handling above.
                int shortcutNumber = GetShortcutNumberForGkey(_g910.PressedGKeys[0], _g910.GetMKey());
                // A result of -1 means there is no shortcut for this pair, for example a G key
                // past G9.
                if (shortcutNumber != -1)
                {
                    DeviceManager.LoadShortcut(shortcutNumber, this);
                }
            }
        }
    }
}
