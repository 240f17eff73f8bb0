using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// A first-in first-out queue of boxed items in which a new item that equals a waiting item
    /// that can swap takes the waiting item's place instead of joining the end. Not thread safe
    /// by itself: BlockingSwappableCollection guards it.
    /// </summary>
    public class SwappableQueue<T> where T : class, ISwappable<T>
    {
        private readonly LinkedList<StrongBox<T>> _items = new LinkedList<StrongBox<T>>();

        public int Count => _items.Count;

        /// <summary>
        /// Returns false when the item swapped into a waiting box rather than being queued.
        /// </summary>
        public bool Enqueue(StrongBox<T> box)
        {
            StrongBox<T> waiting = _items.FirstOrDefault(b => b.Value != null && b.Value.CanSwap && b.Value.Equals(box.Value));
            if (waiting != null)
            {
                T old = waiting.Value;
                waiting.Value = box.Value;
                old.OnSwapped();
                return false;
            }
            _items.AddLast(box);
            return true;
        }

        public bool TryDequeue(out StrongBox<T> box)
        {
            if (_items.Count == 0)
            {
                box = null;
                return false;
            }
            box = _items.First.Value;
            _items.RemoveFirst();
            return true;
        }

        public List<StrongBox<T>> ToList()
        {
            return _items.ToList();
        }
    }
}
