/*
 * Declares a factory that wraps a value factory in a disposable manager exposing the instance it
 * produces.
 */
using System;

namespace SolmeTix
{
    public interface IInstanceManagerFactory
    {
        IInstanceManager<T> Build<T>(Func<T> valueFactory);
    }

    public interface IInstanceManager<T> : IDisposable
    {
        T Instance { get; }
    }
}
