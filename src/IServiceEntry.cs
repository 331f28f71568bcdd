/*
 * Declares a disposable entry pairing a service type with its instance, plus a generic form that
 * hides Instance behind a typed version.
 */
using System;

namespace SolmeTix
{
    public interface IServiceEntry : IDisposable
    {
        Type ServiceType { get; }
        object Instance { get; }
    }

    public interface IServiceEntry<T> : IServiceEntry
    {
        new T Instance { get; }
    }
}
