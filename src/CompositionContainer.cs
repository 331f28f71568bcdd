/*
 * Resolves services by type from entries built out of composition parts, and falls back to
 * external locators, such as a parent container, when it has no entries of its own for that type.
 * Each part becomes one service entry in a per-type EntryStore, so several parts for one type sit
 * side by side. GetInstance requires at most one local entry and otherwise throws, while
 * GetInstances returns all local instances followed by those of every external locator. Dispose
 * disposes every entry's instance manager and empties the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix;

internal class CompositionContainer : ICompositionContainer, IServiceLocator, IDisposable
{
    /// <summary>
    /// Keyed by service type; each EntryStore's list holds one entry per registered part, in
    /// registration order.
    /// </summary>
    private readonly Dictionary<Type, EntryStore> _services = [];
    private readonly List<IServiceLocator> _externalResolvers;

    public CompositionContainer(IEnumerable<ICompositionPart> parts, IEnumerable<IServiceLocator> externalResolvers)
    {
        _externalResolvers = new List<IServiceLocator>(externalResolvers);
        // Registers itself so ICompositionContainer and IServiceLocator resolve to this container;
        // NonShared, so Dispose never disposes the container through its own entries.
        parts = parts.AppendItem(new CompositionPart<ICompositionContainer>(() => this, InstanceManager.NonShared))
            .AppendItem(new CompositionPart<IServiceLocator>(() => this, InstanceManager.NonShared));

        Compose(parts);
    }

    public object? GetInstance(Type serviceType)
    {
        if (!_services.TryGetValue(serviceType, out EntryStore? store))
        {
            return GetExternalInstance(serviceType);
        }

        List<IServiceEntry>? entries = GetEntries(store);

        if (entries is null)
        {
            return GetExternalInstance(serviceType);
        }

        // Example: two parts registered for ILocationService make Count 2, and the call throws;
        // with one part, its instance manager's instance is returned. Compose always adds an entry
        // when it creates a store, so a count of zero does not arise here.
        return entries.Count switch
        {
            > 1 => throw new Exception("Expected zero or one service implementation, \r\n" + $"but current container has many implementations. ServiceType = '{serviceType}'"),
            _ => entries[0].Instance,
        };
    }

    public IEnumerable<object> GetInstances(Type serviceType)
    {
        if (!_services.TryGetValue(serviceType, out EntryStore? store))
        {
            return GetExternalInstances(serviceType);
        }

        List<IServiceEntry>? entries = GetEntries(store);

        if (entries is null)
        {
            return GetExternalInstances(serviceType);
        }

        // Local instances come first, followed by those of each external locator. Select is lazy,
        // so each Instance is read when the sequence is enumerated, and NonShared parts create new
        // objects on every enumeration.
        return entries.Select(x => x.Instance).Concat(GetExternalInstances(serviceType));
    }

    public IEnumerable<IServiceLocator> ExternalServiceLocators
    {
        get
        {
            foreach (var externalResolver in _externalResolvers)
            {
                yield return externalResolver;
            }
        }
    }

    public void Dispose()
    {
        foreach (var store in _services.Values)
        {
            store.Dispose();
        }

        _services.Clear();
    }

    private void Compose(IEnumerable<ICompositionPart> parts)
    {
        foreach (var part in parts)
        {
            // A type already seen adds its entry to the existing list and does not replace earlier
            // entries.
            var store = _services.GetOrAdd(part.ServiceType, _ => new EntryStore());

            store.NullContextStore ??= new List<IServiceEntry>();
            store.NullContextStore.Add(part.BuildServiceEntry());
        }
    }

    private List<IServiceEntry>? GetEntries(EntryStore store)
    {
        return store.NullContextStore;
    }

    /// <summary>
    /// Asks each external locator in order and returns the first non-null instance, so the
    /// earliest-added locator wins; with no locators the result is null. Checking index 0 before
    /// the loop gives the same result as starting the loop at 0.
    /// </summary>
    private object? GetExternalInstance(Type serviceType)
    {
        if (_externalResolvers.Count == 0)
        {
            return null;
        }

        object? instance = _externalResolvers[0].GetInstance(serviceType);

        if (instance != null)
        {
            return instance;
        }

        for (var i = 1; i < _externalResolvers.Count; i++)
        {
            instance = _externalResolvers[i].GetInstance(serviceType);

            if (instance != null)
            {
                return instance;
            }
        }

        return null;
    }

    /// <summary>
    /// Chains every locator's results in locator order; each GetInstances call is made here, but
    /// the returned sequences are only enumerated later by the caller.
    /// </summary>
    protected IEnumerable<object> GetExternalInstances(Type serviceType)
    {
        if (_externalResolvers.Count == 0)
        {
            return Enumerable.Empty<object>();
        }

        IEnumerable<object> result = _externalResolvers[0].GetInstances(serviceType);

        for (var i = 1; i < _externalResolvers.Count; i++)
        {
            result = result.Concat(_externalResolvers[i].GetInstances(serviceType));
        }

        return result;
    }

    /// <summary>
    /// External locators are consulted only when the type has no local store, which is the same
    /// rule GetInstance and GetInstances use to pick their source.
    /// </summary>
    public bool HasEntry(Type serviceType)
    {
        if (!_services.TryGetValue(serviceType, out EntryStore? store))
        {
            return HasExternalEntry(serviceType);
        }

        List<IServiceEntry>? entries = GetEntries(store);

        if (entries == null)
        {
            return HasExternalEntry(serviceType);
        }

        return entries.Count > 0;
    }

    private bool HasExternalEntry(Type serviceType)
    {
        if (_externalResolvers.Count == 0)
        {
            return false;
        }

        for (var i = 0; i < _externalResolvers.Count; i++)
        {
            if (_externalResolvers[i].HasEntry(serviceType))
            {
                return true;
            }
        }

        return false;
    }
}
