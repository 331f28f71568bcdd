using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolmeTix.SystemExtensions.Domain
{
    /// <summary>
    /// A read-only view of a dictionary that follows the dictionary's changes.
    /// </summary>
    public class ReadonlyDictionary<TKey, TValue> : ReadOnlyDictionary<TKey, TValue>
    {
        public ReadonlyDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }
    }
}
