/*
 * Turns raw reports from a KBD5000 keypad into numeric keypresses, layout changes and call-up
 * actions, and keeps the keypad lights in step with the input mode. The constructor starts the
 * device-change notifier, hooks the keypad's connect, disconnect and data events, then connects.
 * Each data report is decoded and passed to HandleButtonPress unless the mode is DIALOG_ENTER.
 * Mode and KeypadOnConnected both choose a light preset from CurrentMode. Shutdown stops the
 * notifier and releases the keypad, after which Mode returns early because _keypad is null.
 */
using System;
using WpfUsbHidLibrary.Devices;
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

namespace Dranetia.Phoenix.PhoenixInputDevices.Devices
{
    public class KBD5000KeypadInputDevice : InputDevice
    {
        /// <summary>
        /// These match the Windows numeric-keypad virtual-key codes, so digit n is sent as 0x60 +
        /// n; for example, Seven becomes 0x67.
        /// </summary>
        private const Byte VK_0 = 0x60;         // VK_0 is on keypad
        private const Byte VK_1 = 0x61;         // VK_1 is on keypad
        private const Byte VK_2 = 0x62;         // VK_2 is on keypad
        private const Byte VK_3 = 0x63;         // VK_3 is on keypad
        private const Byte VK_4 = 0x64;         // VK_4 is on keypad
        private const Byte VK_5 = 0x65;         // VK_5 is on keypad
        private const Byte VK_6 = 0x66;         // VK_6 is on keypad
        private const Byte VK_7 = 0x67;         // VK_7 is on keypad
        private const Byte VK_8 = 0x68;         // VK_8 is on keypad
        private const Byte VK_9 = 0x69;         // VK_9 is on keypad

        private const Byte VK_ENTER = 0x0D;      // ENTER key
        private const Byte VK_BACK = 0x08;       // BACKSPACE key

        /// <summary>
        /// Owned by this instance: Shutdown disposes it if it implements IDisposable and then sets
        /// it to null.
        /// </summary>
        private IKBD5000Keypad _keypad;

        /// <summary>
        /// Func ctor for the KBD device.
        /// </summary>
        /// <param name="deviceManager"></param>
        /// <param name="kbdKeypad"></param>
        public KBD5000KeypadInputDevice(IInputDeviceManager deviceManager, IKBD5000Keypad kbdKeypad) : base(deviceManager)
        {
            // Paired with the Stop call in Shutdown.
            WpfUsbHidLibrary.DeviceChangeNotifier.Start();

            _keypad = kbdKeypad;
            // All three handlers are attached before Connect, so a connection event raised during
            // Connect still reaches KeypadOnConnected.
            _keypad.OnConnected += KeypadOnConnected;
            _keypad.OnDisconnected += KeypadOnDisconnected;
            _keypad.DataReceived += KeypadDataReceived;

            _keypad.Connect();
        }

        private void KeypadDataReceived(object sender, DeviceDataEventArgs args)
        {
            // Decoding runs for every report, including reports that the DIALOG_ENTER check below
            // then discards.
            var keyRawValue = _keypad.ProcessKeypadData(args.Data);      // will convert device data to our internal types

            // Reads the first four bytes of Keys in the machine's byte order and throws if fewer
            // than four bytes are present; on a little-endian machine the bytes {0x01, 0, 0, 0}
            // give 1.
            var key = BitConverter.ToInt32(keyRawValue.kbdInputs.Keys, 0);  // and return the keys

            // If the device is in dialog enter mode, DO NOT handle keypresses
            if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
            {
                return;
            }
            else
            {
                HandleButtonPress(key);
            }
        }

        private void HandleButtonPress(int keyValue)
        {
            // The cast accepts any int, so a value that matches no listed button falls through the
            // switch and does nothing, the same as Alt.
            var key = (KBD5000Data.KbdButtons)keyValue;

            switch (key)
            {
                case KBD5000Data.KbdButtons.Alt:
                    break;

                case KBD5000Data.KbdButtons.Eight:
                    // Digit buttons ignore the mode and are forwarded as keypad virtual-key codes.
                    KBD5000.HandleKeypress(VK_8);
                    break;

                case KBD5000Data.KbdButtons.Five:
                    KBD5000.HandleKeypress(VK_5);
                    break;

                case KBD5000Data.KbdButtons.Four:
                    KBD5000.HandleKeypress(VK_4);
                    break;

                case KBD5000Data.KbdButtons.Nine:
                    KBD5000.HandleKeypress(VK_9);
                    break;

                case KBD5000Data.KbdButtons.One:
                    KBD5000.HandleKeypress(VK_1);
                    break;

                case KBD5000Data.KbdButtons.Seven:
                    KBD5000.HandleKeypress(VK_7);
                    break;

                case KBD5000Data.KbdButtons.Six:
                    KBD5000.HandleKeypress(VK_6);
                    break;

                case KBD5000Data.KbdButtons.Three:
                    KBD5000.HandleKeypress(VK_3);
                    break;

                case KBD5000Data.KbdButtons.Two:
                    KBD5000.HandleKeypress(VK_2);
                    break;

                case KBD5000Data.KbdButtons.Call:
                    // Call, Fullscreen and Shift all branch on IsCurrentModeACallUpMode and send
                    // their call-up actions to the assign-data-source input.
                    if (IsCurrentModeACallUpMode())
                    {
                        GetAssignDataSourceModeInput().AssignDataSource();
                    }
                    else
                    {
                        DeviceManager.ShowCellCallUpDialog();
                    }
                    break;

                case KBD5000Data.KbdButtons.FourCell:
                    // The four-cell, nine-cell and nineteen-cell layout buttons apply in every
                    // mode, but Fullscreen only changes the layout outside call-up modes.
                    DeviceManager.ChangeLayout(Phoenix.DataTypes.Enum.LayoutType.FOUR_CELL);
                    break;

                case KBD5000Data.KbdButtons.Fullscreen:
                    if (IsCurrentModeACallUpMode())
                    {
                        GetAssignDataSourceModeInput().CellSelect();
                    }
                    else
                    {
                        DeviceManager.ChangeLayout(Phoenix.DataTypes.Enum.LayoutType.ONE_CELL);
                    }
                    break;

                case KBD5000Data.KbdButtons.NineCell:
                    DeviceManager.ChangeLayout(Phoenix.DataTypes.Enum.LayoutType.NINE_CELL);
                    break;

                case KBD5000Data.KbdButtons.NineteenCell:
                    DeviceManager.ChangeLayout(Phoenix.DataTypes.Enum.LayoutType.NINETEEN_CELL);
                    break;

                case KBD5000Data.KbdButtons.Zero:
                    KBD5000.HandleKeypress(VK_0);
                    break;

                case KBD5000Data.KbdButtons.Shift:
                    if (IsCurrentModeACallUpMode())
                    {
                        // Outside call-up modes Shift has no effect.
                        GetAssignDataSourceModeInput().MonitorSelect();
                    }
                    break;
            }
        }

        private void KeypadOnDisconnected()
        {
            // Only reports the loss to the manager; CurrentMode and the light state are left as
            // they are.
            DeviceManager.Disconnected(DeviceTypeId.KBD5000);
        }

        private void KeypadOnConnected()
        {
            // Uses only two presets, whereas Mode also sets distinct presets for CALL_UP_CELL_ON
            // and DIALOG_ENTER.
            if (IsCurrentModeACallUpMode())
            {
                _keypad.KeypadLightOnOff(KBD5000Data.Preset.SHIFT_ON);
            }
            else
            {
                _keypad.KeypadLightOnOff(KBD5000Data.Preset.NO_COLOR);
            }
            DeviceManager.Connected(DeviceTypeId.KBD5000);
        }

        /// <summary>
        /// Changes the current operating mode of a device.
        /// </summary>
        /// <param name="inputDeviceMode"></param>
        public override void Mode(InputDeviceMode inputDeviceMode)
        {
            // A request made while the keypad is disconnected or after Shutdown is dropped without
            // storing it, so CurrentMode keeps its previous value.
            if (CurrentMode == inputDeviceMode || _keypad?.IsDeviceConnected != true)
            {
                return;
            }

            // For example, moving from CALL_UP to CALL_UP_CELL_ON stores the new mode and switches
            // the light from SHIFT_ON to TWO_ON.
            CurrentMode = inputDeviceMode;
            if (CurrentMode == InputDeviceMode.CALL_UP)
            {
                _keypad.KeypadLightOnOff(KBD5000Data.Preset.SHIFT_ON);
            }
            else if (CurrentMode == InputDeviceMode.CALL_UP_CELL_ON)
            {
                _keypad.KeypadLightOnOff(KBD5000Data.Preset.TWO_ON);
            }
            else if (CurrentMode == InputDeviceMode.DIALOG_ENTER)
            {
                _keypad.KeypadLightOnOff(KBD5000Data.Preset.GREEN);
            }
            else
            {
                _keypad.KeypadLightOnOff(KBD5000Data.Preset.NO_COLOR);
            }
        }

        public override void Shutdown()
        {
            WpfUsbHidLibrary.DeviceChangeNotifier.Stop();
            (_keypad as IDisposable)?.Dispose();
            // Clearing the field makes later Mode calls return at the connection check.
            _keypad = null;
        }
    }
}
