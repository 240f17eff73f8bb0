using System;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.Common.Threading
{
    /// <summary>
    /// Guards a list that several threads read and change: every call holds Lock, and the queries
    /// return copies.
    /// </summary>
    public class ThreadSafeListWrapper<T>
    {
        public ThreadSafeListWrapper(IList<T> list)
        {
            WrappedList = list;
        }

        public IList<T> WrappedList { get; }

        public object Lock { get; } = new object();

        public int Count
        {
            get { lock (Lock) { return WrappedList.Count; } }
        }

        public void Add(T item)
        {
            lock (Lock) { WrappedList.Add(item); }
        }

        public void Insert(int index, T item)
        {
            lock (Lock) { WrappedList.Insert(index, item); }
        }

        /// <summary>
        /// The items by the key chosen, as taken at one moment; a key met twice throws ArgumentException.
        /// </summary>
        public Dictionary<TKey, T> ToDictionary<TKey>(Func<T, TKey> keySelector)
        {
            lock (Lock) { return WrappedList.ToDictionary(keySelector); }
        }

        public bool Remove(T item)
        {
            lock (Lock) { return WrappedList.Remove(item); }
        }

        public void Clear()
        {
            lock (Lock) { WrappedList.Clear(); }
        }

        /// <summary>
        /// Removes the item at the index and returns it; default when there is none.
        /// </summary>
        public T Take(int index)
        {
            lock (Lock)
            {
                if (index < 0 || index >= WrappedList.Count)
                {
                    return default(T);
                }
                T item = WrappedList[index];
                WrappedList.RemoveAt(index);
                return item;
            }
        }

        public T FirstOrDefault(Func<T, bool> predicate)
        {
            lock (Lock) { return WrappedList.FirstOrDefault(predicate); }
        }

        public List<T> Where(Func<T, bool> predicate)
        {
            lock (Lock) { return WrappedList.Where(predicate).ToList(); }
        }

        public bool Any(Func<T, bool> predicate)
        {
            lock (Lock) { return WrappedList.Any(predicate); }
        }

        public int CountWhere(Func<T, bool> predicate)
        {
            lock (Lock) { return WrappedList.Count(predicate); }
        }

        public void ForEach(Action<T> action)
        {
            lock (Lock)
            {
                foreach (T item in WrappedList.ToList())
                {
                    action(item);
                }
            }
        }
    }
}
