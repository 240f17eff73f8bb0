/*
 * Holds static readonly shared values: two messenger message names, two fixed GUIDs, a precision
 * of 0.01 and a wait limit of 250 milliseconds.
 */
using System;

namespace Dranetia.Phoenix.UI.Util
{
   public class Constants
   {
      public static readonly string WorkspaceManagerLoadedMessage = "WorkspaceManagerLoaded";

      public static readonly string ClosePopupWindowMessage = "ClosePopupWindow";

      public static readonly Guid PhoenixClientId = new Guid("bc7429d9-9388-48ec-9fed-f2fa2a3a1bfb");

      public static readonly Guid PhoenixGlobalPreferencesClientId = new Guid("e43b19ef-67bf-446f-bb83-e8e09de99e56");

      public static readonly double SerPtzStateCollabTabPrecision = 0.01;
      public static readonly int MaxWaitForExecuteActivateDigitalPtzCommandMs = 250;
   }
}
