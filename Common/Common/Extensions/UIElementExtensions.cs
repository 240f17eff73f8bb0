using System;
using System.Windows;
using System.Windows.Threading;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class UIElementExtensions
    {
        /// <summary>
        /// Focuses the element once the dispatcher has handled the pending layout and input work.
        /// </summary>
        public static void DispatcherFocus(this UIElement element, Dispatcher dispatcher = null)
        {
            (dispatcher ?? element.Dispatcher).BeginInvoke(new Action(() => element.Focus()), DispatcherPriority.Input);
        }
    }
}
