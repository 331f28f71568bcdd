/*
 * Sequence helpers that treat a null collection as empty: they run an action on each item, add one
 * item lazily at either end, test for emptiness, and remove matching list entries in place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace System.Linq
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class EnumerableExtentionMethods
	{
		public static IEnumerable<ITEM> ForEach<ITEM>(this IEnumerable<ITEM> collection, Action<ITEM> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			if (collection != null)
			{
				foreach (ITEM item in collection)
				{
					action(item);
				}
			}
			// The same collection is returned, not a copy, so a lazy sequence is enumerated again
			// by whatever consumes the result.
			return collection;
		}

        public static IEnumerable<ITEM> AppendItem<ITEM>(this IEnumerable<ITEM> collection, ITEM item)
        {
            // Nothing runs until the result is enumerated; a null collection yields just the
            // single item.
            if (collection != null)
            {
                foreach (var i in collection)
                {
                    yield return i;
                }
            }
            yield return item;
        }

        public static IEnumerable<ITEM> PrependItem<ITEM>(this IEnumerable<ITEM> collection, ITEM item)
        {
            yield return item;
            if (collection != null)
            {
                foreach (var i in collection)
                {
                    yield return i;
                }
            }
        }

        public static bool IsNullOrEmpty<ITEM>(this IEnumerable<ITEM> collection)
        {
            if (collection == null)
                return true;

            // Any stops at the first element, so only one item of the sequence is pulled.
            return !collection.Any();
        }

        public static void RemoveAll<T>(this IList<T> list, Predicate<T> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    list.RemoveAt(i);
                    // Stepping back keeps the index on the element that slid into the freed slot:
                    // removing index 1 of [a, b, c] moves c to index 1, which is then tested next.
                    i--;
                }
            }
        }
	}
}
