/*
 * Holds the process-wide current container behind a replaceable provider delegate; until
 * BootstrapperRunner installs one, every access to Current throws. PushChildContainer builds a new
 * container whose last external locator is the current container, making it a child that falls
 * back to its parent. PopChildContainer restores that parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix;

public static class Container
{
    private static Func<CompositionContainer> _provider = DefaultProvider;

    public static IServiceLocator Current => _provider();

    internal static void SetProvider(Func<CompositionContainer> serviceLocatorProvider)
    {
        if (serviceLocatorProvider == null)
        {
            throw new ArgumentNullException(nameof(serviceLocatorProvider));
        }

        _provider = serviceLocatorProvider;
    }

    private static CompositionContainer DefaultProvider()
    {
        throw new Exception("Bootstrapper not runned yet. Call Bootstrapper.Run(...) to activate Container");
    }

    public static T GetInstance<T>()
    {
        return Current.GetInstance<T>();
    }

    public static IEnumerable<T> GetAllInstances<T>()
    {
        return Current.GetAllInstances<T>();
    }

    public static bool HasEntry<T>()
    {
        return Current.HasEntry<T>();
    }

    public static void PushChildContainer(Action<ICompositionBatch> configure)
    {
        var batch = new CompositionBatch();
        configure(batch);
        // Added after configure runs, so the parent is always the last external locator, which is
        // where PopChildContainer looks for it.
        batch.AddExternalServiceLocator(Current);

        CompositionContainer container = batch.BuildContainer();

        SetProvider(() => container);
    }

    /// <summary>
    /// If the last external locator of the current container is not a CompositionContainer, as with
    /// a root that has none, the provider is left unchanged.
    /// </summary>
    public static void PopChildContainer()
    {
        if (Current.GetInstance<ICompositionContainer>().ExternalServiceLocators
                .LastOrDefault() is CompositionContainer container)
        {
            SetProvider(() => container);
        }
    }
}
