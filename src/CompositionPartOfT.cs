/*
 * Typed counterpart of CompositionPart: the service type is T itself and the activator returns T,
 * so the built ServiceEntry<T> keeps T through its instance manager. As with the non-generic part,
 * a factory assigned through InstanceManagerFactory overrides the constructor's one. The override
 * only takes effect if it is set before BuildServiceEntry runs at container construction.
 */
using System;

namespace SolmeTix;

public class CompositionPart<T> : ICompositionPart, IRegistrator
{
    public CompositionPart(Func<T> activator, IInstanceManagerFactory instanceManagerFactory)
    {
        _activator = activator ?? throw new ArgumentNullException(nameof(activator));
        _instanceManagerFactory = instanceManagerFactory ?? throw new ArgumentNullException(nameof(instanceManagerFactory));
    }

    public CompositionPart(Func<T> activator) : this(activator, InstanceManager.SharedContainerControlled)
    {
    }

    private readonly Func<T> _activator;
    private readonly IInstanceManagerFactory _instanceManagerFactory;

    private IInstanceManagerFactory? _replacedInstanceManagerFactory;

    /// <summary>
    /// Both interfaces report typeof(T), so the registration key is the static type argument, not
    /// the runtime type of the object the activator returns.
    /// </summary>
    Type ICompositionPart.ServiceType => typeof(T);

    Type IRegistrator.ServiceType => typeof(T);

    public Func<T> Activator => _activator;

    public IInstanceManagerFactory InstanceManagerFactory
    {
        set => _replacedInstanceManagerFactory = value;
        get { return _replacedInstanceManagerFactory ?? _instanceManagerFactory; }
    }

    IServiceEntry ICompositionPart.BuildServiceEntry()
    {
        return new ServiceEntry<T>(this);
    }
}
