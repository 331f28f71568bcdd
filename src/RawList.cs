using System;

namespace SolmeTix
{
    /// <summary>
    /// A growable array whose Count can be set directly, so a pooled list is emptied at once.
    /// </summary>
    internal sealed class RawList<T>
    {
        T[] _items;

        public RawList(int capacity)
        {
            _items = new T[capacity];
        }

        public int Count { get; set; }

        public T this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public void Add(T item)
        {
            if (Count == _items.Length)
                Array.Resize(ref _items, Math.Max(4, Count * 2));

            _items[Count++] = item;
        }
    }
}
