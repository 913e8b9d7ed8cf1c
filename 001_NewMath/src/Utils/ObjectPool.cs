using System;
using System.Collections.Generic;

namespace NewMath.Utils
{
    /// <summary>
    /// Reuses stored objects: New pops one and resets it, or allocates when the pool is empty.
    /// Not thread-safe; callers keep one pool per thread.
    /// </summary>
    public class ObjectPool<T>
    {
        private readonly Stack<T> _items;
        private readonly Action<T> _reset;
        private readonly Func<T> _allocator;

        public ObjectPool(int initialCapacity, Action<T> reset, Func<T> allocator)
        {
            _items = new Stack<T>(initialCapacity);
            _reset = reset;
            _allocator = allocator;
        }

        public T New()
        {
            if (_items.Count == 0)
                return _allocator();

            T item = _items.Pop();
            _reset(item);
            return item;
        }

        public void Store(T item)
        {
            _items.Push(item);
        }
    }
}
