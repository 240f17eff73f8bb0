using Dranetia.Phoenix.Common.Collections;

namespace Dranetia.Phoenix.UI.InputDevices
{
    /// <summary>
    /// The input device test window's list of the last calls: the common fixed-size stack under this window's name.
    /// </summary>
    public class LimitedSizeStack<T> : ConcurrentFixSizedStack<T>
    {
        public LimitedSizeStack(int maxSize) : base(maxSize)
        {
        }
    }
}
