/*
 * Connects a G710 keyboard to the input device manager by reporting connect and disconnect events
 * and turning key reports into shortcut numbers that the manager loads. The constructor attaches
 * three keyboard event handlers and then calls Connect. On each data report the keyboard parses
 * the bytes, the first pressed M key is applied, and then the first pressed G key is looked up
 * against the keyboard's current M key. Two static tables hold the same G/M-to-number mapping in
 * opposite directions: one is handed to the base class and the other is used for lookup. Shutdown
 * disposes the keyboard and clears the field, and the data handler checks that field.
 */
namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    using System;
    using System.Collections.Generic;

    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

    using WpfUsbHidLibrary.Devices;

    /// <summary>
    /// Defines a Logitech G710s keyboard as an input device.
    /// </summary>
    public class G710InputDevice : GSeriesInputDeviceBase
    {
        /// <summary>
        /// Maps each shortcut number to its (G key, M key) pair and is handed to the base
        /// constructor, so it must stay the exact inverse of KeysToShortcutNumbers. Each M row
        /// starts 18 above the previous one, so numbers 7 to 18 and 25 to 36 have no entry here.
        /// </summary>
        private static readonly Dictionary<int, Tuple<GSeriesKeyboard.GKeys, GSeriesKeyboard.MKeys>> ShortcutNumbersToKeys = new Dictionary<int, Tuple<GSeriesKeyboard.GKeys, GSeriesKeyboard.MKeys>>()
        {
            {1, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G1, GSeriesKeyboard.MKeys.M1)},
            {2, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G2, GSeriesKeyboard.MKeys.M1)},
            {3, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G3, GSeriesKeyboard.MKeys.M1)},
            {4, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G4, GSeriesKeyboard.MKeys.M1)},
            {5, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G5, GSeriesKeyboard.MKeys.M1)},
            {6, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G6, GSeriesKeyboard.MKeys.M1)},
            // after the first three sets of 6 G keys, M2
            {19, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G1, GSeriesKeyboard.MKeys.M2)},
            {20, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G2, GSeriesKeyboard.MKeys.M2)},
            {21, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G3, GSeriesKeyboard.MKeys.M2)},
            {22, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G4, GSeriesKeyboard.MKeys.M2)},
            {23, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G5, GSeriesKeyboard.MKeys.M2)},
            {24, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G6, GSeriesKeyboard.MKeys.M2)},
            // after the second three sets of 6 G keys, M3
            {37, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G1, GSeriesKeyboard.MKeys.M3)},
            {38, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G2, GSeriesKeyboard.MKeys.M3)},
            {39, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G3, GSeriesKeyboard.MKeys.M3)},
            {40, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G4, GSeriesKeyboard.MKeys.M3)},
            {41, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G5, GSeriesKeyboard.MKeys.M3)},
            {42, new Tuple<GSeriesKeyboard.GKeys,GSeriesKeyboard.MKeys> (GSeriesKeyboard.GKeys.G6, GSeriesKeyboard.MKeys.M3)},
        };

        // indexer here desided by (M-1)(18) + G
        /* 
         *          GKEY
         *         1   2   3   4   5   6   
         *       +---+---+---+---+---+---+---+
         *        1 | 1 | 2 | 3 | 4 | 5 | 6 | 
         *       + / +---+---+---+---+---+---+---+
         *    M  2 | 19| 20| 21| 22| 23| 24|
         *       / / +---+---+---+---+---+---+---+
         *      3 | 37| 38| 39| 40| 41| 42|
         *        |/  +---+---+---+---+---+---+---+
         */
        private static readonly int[][] KeysToShortcutNumbers = new int[][]
        {
            new[] { 1, 2, 3, 4, 5, 6 },
            new[] { 19, 20, 21, 22, 23, 24 },
            new[] { 37, 38, 39, 40, 41, 42 }
        };

        /// <summary>
        /// The keyboard this device reads from. Shutdown sets it to null once the keyboard is
        /// disposed, and after that any incoming data is logged and dropped.
        /// </summary>
        private IGSeriesKeyboard _g710s;

        public static int GetShortcutNumberForGkey(GSeriesKeyboard.GKeys gkey, GSeriesKeyboard.MKeys mkey)
        {
            try
            {
                // The row is the M key's integer value minus one and the column is the G key's
                // value minus one. If M2 casts to 2 and G3 to 3, this reads [1][2], which is 21.
                return KeysToShortcutNumbers[(int)mkey - 1][(int)gkey - 1];
            }
            catch (Exception e)
            {
                // Any pair outside the 3 by 6 table throws on the index. The exception is logged
                // and the method falls through to -1, which the data handler treats as no
                // shortcut.
                Log.DebugException(e);
            }
            return -1;
        }

        public G710InputDevice(IInputDeviceManager deviceManager, IG710Keyboard g710s)
            : base(deviceManager, ShortcutNumbersToKeys)
        {
            _g710s = g710s;

            // Handlers are attached before Connect so that a connection or data event raised
            // during Connect still reaches them.
            _g710s.OnConnected += G710keyboardOnConnected;
            _g710s.OnDisconnected += G710keyboardOnDisconnected;
            _g710s.DataReceived += GkeyboardDataReceived;

            _g710s.Connect();
        }

        public override void Shutdown()
        {
            // The keyboard is disposed and the field cleared only if it implements IDisposable;
            // otherwise the field stays set and data keeps being handled.
            var disposable = _g710s as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                _g710s = null;
            }
        }

        public override void Mode(InputDeviceMode inputDeviceMode)
        {
            // Only records the mode in the base class's CurrentMode; nothing is sent to the
            // keyboard.
            CurrentMode = inputDeviceMode;
        }

        private void G710keyboardOnDisconnected()
        {
            DeviceManager.Disconnected(DeviceTypeId.G710);
        }

        private void G710keyboardOnConnected()
        {
            DeviceManager.Connected(DeviceTypeId.G710);
            // Calls M1On right after reporting the connection, which is the same call the data
            // handler makes when M1 is pressed, so a newly connected keyboard starts in the M1
            // state.
            _g710s.M1On();
        }

        private void GkeyboardDataReceived(object sender, DeviceDataEventArgs args)
        {
            byte[] data = args.Data;
            // Data can still arrive after Shutdown has cleared the field, and this check keeps it
            // from reaching a null keyboard.
            if (_g710s == null)
            {
                Log.Debug("No keyboard, but received data!");
                return;
            }
            // Must run first, because the PressedMKeys and PressedGKeys lists read below are taken
            // from the keyboard after this call.
            _g710s.ProcessSpecialKeys(data);

            if (_g710s.PressedMKeys.Count > 0)
            {
                // Only the first pressed M key is acted on, and any value other than M1 to M3
                // matches no case and is ignored.
                switch (_g710s.PressedMKeys[0])
                {
                    case GSeriesKeyboard.MKeys.M1:
                        _g710s.M1On();
                        break;

                    case GSeriesKeyboard.MKeys.M2:
                        _g710s.M2On();
                        break;

                    case GSeriesKeyboard.MKeys.M3:
                        _g710s.M3On();
                        break;
                }
            }

            if (_g710s.PressedGKeys.Count > 0)
            {
                // Only the first pressed G key is used. It is paired with whatever GetMKey
                // returns, and that call is read after the M key calls above have run.
                int shortcutNumber = GetShortcutNumberForGkey(_g710s.PressedGKeys[0], _g710s.GetMKey());
                // A result of -1 means the pair has no shortcut number, so nothing is loaded.
                if (shortcutNumber != -1)
                {
                    DeviceManager.LoadShortcut(shortcutNumber, this);
                }
            }
        }
    }
}
