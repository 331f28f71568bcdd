/*
 * Implements the three instance lifetimes used by service entries. The container-controlled
 * manager creates its value on first read, keeps it, and disposes it with the container if it is
 * IDisposable. The externally controlled manager also creates once but keeps only a weak
 * reference, so the instance lives only while something else holds it. The non-shared manager
 * calls the factory on every read. The two caching managers use double-checked locking so that
 * concurrent first reads run the factory once.
 */
namespace SolmeTix;

class ContainerControlledInstance<T> : IInstanceManager<T>
{
    private readonly object _sync = new object();
    private Func<T> _valueFactory;
    private T? _instance;

    public ContainerControlledInstance(Func<T> valueFactory)
    {
        _valueFactory = valueFactory;
    }

    public T? Instance
    {
        get
        {
            // Setting the factory to null marks creation as done. The outer unlocked check skips
            // the lock on later reads, and the inner check stops a thread that waited on the lock
            // from calling the factory a second time.
            if (_valueFactory != null)
            {
                lock (_sync)
                {
                    if (_valueFactory != null)
                    {
                        _instance = _valueFactory();
                        _valueFactory = null;
                    }
                }
            }

            return _instance;
        }
    }

    public void Dispose()
    {
        // A factory that is still set means no instance was ever created, so there is nothing to
        // dispose and the factory is not run just to dispose it.
        if (_valueFactory != null)
        {
            lock (_sync)
            {
                if (_valueFactory != null)
                {
                    return;
                }
            }
        }

        (_instance as IDisposable)?.Dispose();
    }
}

class ContainerControlledInstanceFactory : IInstanceManagerFactory
{
    public IInstanceManager<T> Build<T>(Func<T> valueFactory)
    {
        return new ContainerControlledInstance<T>(valueFactory);
    }
}

class ExternallyControlledInstance<T> : IInstanceManager<T>
{
    private readonly object _sync = new object();
    private Func<T> _valueFactory;
    private WeakReference? _instance;

    public ExternallyControlledInstance(Func<T> valueFactory)
    {
        _valueFactory = valueFactory;
    }

    public T? Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_sync)
                {
                    if (_instance == null)
                    {
                        T instance = _valueFactory();
                        _instance = new WeakReference(instance);
                        _valueFactory = null;
                    }
                }
            }

            // Once the target has been collected this returns default(T), and because the factory
            // is already null the instance is not recreated; callers then get null for reference
            // types.
            object? target = _instance.Target;
            return target == null ? default(T) : (T)target;
        }
    }

    public void Dispose()
    {
        // do nothing
    }
}

class ExternallyControlledInstanceFactory : IInstanceManagerFactory
{
    public IInstanceManager<T> Build<T>(Func<T> valueFactory)
    {
        return new ExternallyControlledInstance<T>(valueFactory);
    }
}

class NonSharedInstance<T> : IInstanceManager<T>
{
    private readonly Func<T> _valueFactory;

    public NonSharedInstance(Func<T> valueFactory)
    {
        _valueFactory = valueFactory;
    }

    /// <summary>
    /// Each read runs the factory, e.g. two GetInstance calls yield two distinct objects, and the
    /// container disposes neither.
    /// </summary>
    public T Instance => _valueFactory();

    public void Dispose()
    {
        // do nothing
    }
}

class NonSharedInstanceFactory : IInstanceManagerFactory
{
    public IInstanceManager<T> Build<T>(Func<T> valueFactory)
    {
        return new NonSharedInstance<T>(valueFactory);
    }
}
