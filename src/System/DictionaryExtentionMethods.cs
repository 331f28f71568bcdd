/*
 * Dictionary lookups that fall back to a factory, a fixed default or a computed value when the key
 * is missing, plus a removal that reports whether the key was present.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace System
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DictionaryExtentionMethods
	{
		public static VALUE GetOrAdd<KEY, VALUE>(this IDictionary<KEY, VALUE> dictionary, KEY key, Func<KEY, VALUE> factory)
		{
			VALUE result;
			if (!dictionary.TryGetValue(key, out result))
			{
				// The factory runs only on a miss, and its result is stored, so later calls with
				// the same key return that stored value without calling the factory again.
				result = factory(key);
				dictionary.Add(key, result);
			}
			return result;
		}

		public static VALUE GetOrDefault<KEY, VALUE>(this IDictionary<KEY, VALUE> dictionary, KEY key)
		{
			VALUE result;
			if (dictionary.TryGetValue(key, out result))
			{
				return result;
			}
			// A missing key and a key stored with the type's default value give the same result
			// here.
			return default(VALUE);
		}

		public static VALUE GetOrDefault<KEY, VALUE>(this IDictionary<KEY, VALUE> dictionary, KEY key, VALUE defaultValue)
		{
			VALUE result;
			if (dictionary.TryGetValue(key, out result))
			{
				return result;
			}
			return defaultValue;
		}

		public static VALUE GetOrDefault<KEY, VALUE>(this IDictionary<KEY, VALUE> dictionary, KEY key, Func<KEY, VALUE> getDefaultValue)
		{
			VALUE result;
			if (dictionary.TryGetValue(key, out result))
			{
				return result;
			}
			// Unlike GetOrAdd, the computed fallback is returned but not stored in the dictionary.
			return getDefaultValue(key);
		}

		public static bool TryRemove<KEY, VALUE>(this IDictionary<KEY, VALUE> dictionary, KEY key)
		{
			// Returns false instead of throwing when the key is absent.
			if (dictionary.ContainsKey(key))
			{
				dictionary.Remove(key);
				return true;
			}
			return false;
		}
	}
}
