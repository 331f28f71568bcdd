/*
 * Contract for a string store read and written through an indexer, with a change event.
 */
using System;
using SolmeTix.Trimming;

namespace SolmeTix
{
    public interface IAppKeyValueStore
    {
        string this[string key] { get; set; }
        [KeepForReflection]
        event Action<string> ValueChanged;
    }
}
