/*
 * Contracts for composition: a part names a service type and builds an entry for it; a factory
 * wraps an activator in an instance manager that sets the instance's lifetime; a locator answers
 * lookups by type.
 */
using System;
using System.Collections.Generic;

namespace SolmeTix.Composition
{
    public interface ICompositionPart
    {
        Type ServiceType { get; }

        IServiceEntry BuildServiceEntry();
    }

    public interface IInstanceManagerFactory
    {
        /// <summary>
        /// The returned manager decides when valueFactory is called and whether its result is
        /// shared or disposed.
        /// </summary>
        IInstanceManager<T> Build<T>(Func<T> valueFactory);
    }

    public interface IInstanceManager<T> : IDisposable
    {
        T Instance { get; }
    }

    public interface IServiceEntry : IDisposable
    {
        object Instance { get; }
    }

    public interface IServiceLocator
    {
        bool HasEntry(Type serviceType);

        object GetInstance(Type serviceType);

        IEnumerable<object> GetInstances(Type serviceType);
    }
}
