using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class KeyExtensions
    {
        public static bool IsArrowKey(this Key key)
        {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
        }
    }
}
