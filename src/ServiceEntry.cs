/*
 * Wraps a composition part's activator in the lifetime manager built by the part's factory, and
 * exposes the managed instance to the container. Both forms read the part's factory in their
 * constructors, and this is when a part's lifetime choice becomes fixed. Dispose hands off to the
 * manager, which decides whether the instance is disposed.
 */
using System;

namespace SolmeTix;

internal class ServiceEntry : IServiceEntry
{
    private readonly IInstanceManager<object> _instanceManager;

    public ServiceEntry(CompositionPart part)
    {
        ServiceType = part.ServiceType;
        _instanceManager = part.InstanceManagerFactory.Build<object>(part.Activator);
    }


    public Type ServiceType { get; }

    public object Instance => _instanceManager.Instance;

    object IServiceEntry.Instance => Instance;

    public void Dispose()
    {
        _instanceManager.Dispose();
    }
}

internal class ServiceEntry<T> : IServiceEntry<T>
{
    private readonly IInstanceManager<T> _instanceManager;
    public ServiceEntry(CompositionPart<T> part)
    {
        _instanceManager = part.InstanceManagerFactory.Build(part.Activator);
    }


    public Type ServiceType => typeof(T);

    public T Instance => _instanceManager.Instance;

    object IServiceEntry.Instance => Instance;

    public void Dispose()
    {
        _instanceManager.Dispose();
    }
}
