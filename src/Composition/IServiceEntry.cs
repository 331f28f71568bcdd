/*
 * Contract for a container entry that exposes a typed instance and is disposable.
 */
using System;

namespace SolmeTix.Composition
{
    public interface IServiceEntry<T> : IServiceEntry, IDisposable
    {
        T Instance { get; }
    }
}
