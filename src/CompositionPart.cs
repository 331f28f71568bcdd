/*
 * Describes one non-generic registration: a service type, an activator that produces the object,
 * and the instance-manager factory that decides its lifetime. The factory can be swapped after
 * construction through the InstanceManagerFactory setter. ServiceEntry reads the factory when
 * BuildServiceEntry runs during container construction, so a replacement has to be set before the
 * container is built.
 */
using System;

namespace SolmeTix;

public class CompositionPart : ICompositionPart, IRegistrator
{
    public readonly Type ServiceType;
    public CompositionPart(Type serviceType, Func<object> activator, IInstanceManagerFactory instanceManagerFactory)
    {
        ServiceType = serviceType ?? throw new ArgumentNullException(nameof(serviceType));
        _activator = activator ?? throw new ArgumentNullException(nameof(activator));
        _instanceManagerFactory = instanceManagerFactory ?? throw new ArgumentNullException(nameof(instanceManagerFactory));
    }

    /// <summary>
    /// Defaults to SharedContainerControlled: one lazily created instance, disposed with the
    /// container.
    /// </summary>
    public CompositionPart(Type serviceType, Func<object> activator) : this(serviceType, activator, InstanceManager.SharedContainerControlled)
    {
    }

    private readonly Func<object> _activator;
    private readonly IInstanceManagerFactory _instanceManagerFactory;

    private IInstanceManagerFactory? _replacedInstanceManagerFactory;

    Type ICompositionPart.ServiceType => ServiceType;

    Type IRegistrator.ServiceType => ServiceType;

    public Func<object> Activator => _activator;

    public IInstanceManagerFactory InstanceManagerFactory
    {
        set => _replacedInstanceManagerFactory = value;
        // Setting null restores the constructor's factory, because the getter falls back through
        // ??.
        get { return _replacedInstanceManagerFactory ?? _instanceManagerFactory; }
    }

    IServiceEntry ICompositionPart.BuildServiceEntry()
    {
        return new ServiceEntry(this);
    }
}
