using static WpfUsbHidLibrary.Devices.GSeriesKeyboard;
using Dranetia.Phoenix.PhoenixInputDevices.Devices;
using Dranetia.Phoenix.Services.Keyboard;
using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Util.Keyboard
{
   public interface IKeyboardShortcutManager : IDisposable, IKeyboardShortcutManagerBase
   {
      IList<string> GetKeyboardShortcutsForTabsAndWorkspaces();

      /// <summary>
      /// Returns whether or not the passed shortcut is currently in use by an existing 
      /// tab or workspace.
      /// </summary>
      /// <param name="keyboardShortcutDisplayString"></param>
      /// <returns></returns>
      bool IsUsed(string keyboardShortcutDisplayString);

      /// <summary>
      /// This is the highest G key the attached keyboard supports.
      /// </summary>
      GKeys MaxKeyboardGkeys { get; set; }
      /// <summary>
      /// shortcutNumber picks which G key slot on the given keyboard the shortcut is loaded into.
      /// </summary>
      void LoadShortcut(int shortcutNumber, GSeriesInputDeviceBase keyboardWithGKeys);
   }
}
