/*
 * Carries a launched item and whatever launched it through the MVVM Light messenger; both
 * properties stay settable after construction.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class ItemLaunchedMessage : MessageBase
    {
        public ItemLaunchedMessage(object item, object launchBy)
        {
            Item = item;
            LaunchedBy = launchBy;
        }

        public object Item { get; set; }
        public object LaunchedBy { get; set; }
    }
}
