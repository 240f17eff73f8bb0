/*
 * Abstract base for devices that map shortcut numbers to a GKeys/MKeys pair, using the table
 * passed in by the subclass constructor.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;
using static WpfUsbHidLibrary.Devices.GSeriesKeyboard;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    public abstract class GSeriesInputDeviceBase : InputDevice
    {
        private readonly Dictionary<int, Tuple<GKeys, MKeys>> _shortcutNumbersToKeys;

        public GSeriesInputDeviceBase(IInputDeviceManager deviceManager, Dictionary<int, Tuple<GKeys, MKeys>> shortcutNumbersToKeys) : base(deviceManager)
        {
            _shortcutNumbersToKeys = shortcutNumbersToKeys;
        }

        public Tuple<GKeys, MKeys> GetKeysForShortcutNumber(int shortcutNumber)
        {
            // A number with no entry yields null rather than throwing, so callers must check the
            // result before using it.
            if (_shortcutNumbersToKeys.TryGetValue(shortcutNumber, out Tuple<GKeys, MKeys> gKeysMKeys))
            {
                return gKeysMKeys;
            }

            return null;
        }
    }
}
