/*
 * Provides two shared lifetime strategies. A container-controlled instance is created once, on
 * first access, and is disposed with its entry. An externally controlled instance is also created
 * once, but it is kept only through a weak reference and is never disposed here.
 */
using System;

namespace SolmeTix.Composition
{
    internal class ContainerControlledInstance<T> : IInstanceManager<T>
    {
        private Func<T> _valueFactory;
        private T _instance;
        private readonly Object _sync = new Object();

        public ContainerControlledInstance(Func<T> valueFactory)
        {
            _valueFactory = valueFactory;
        }

        // Implementation

        public T Instance
        {
            get
            {
                // A non-null factory means the value has not been created yet. The check outside
                // the lock skips locking once creation is done; the check inside ensures that only
                // one of several racing threads calls the factory. If the factory throws, it stays
                // set, and the next read tries again.
                if (_valueFactory != null)
                {
                    lock (_sync)
                    {
                        if (_valueFactory != null)
                        {
                            _instance = _valueFactory();
                            // Clearing the factory marks creation as done and releases the
                            // delegate.
                            _valueFactory = null;
                        }
                    }
                }
                return _instance;
            }
        }

        // Dispose
        public void Dispose()
        {
            // An instance that was never created is not created here just to be disposed; the
            // method returns at once.
            if (_valueFactory != null)
                lock (_sync)
                    if (_valueFactory != null)
                        return;

            // Only instances that implement IDisposable are disposed; other instances are left as
            // they are.
            if (_instance is IDisposable)
                ((IDisposable)_instance).Dispose();
        }
    }

    internal class ContainerControlledInstanceFactory : IInstanceManagerFactory
    {
        public IInstanceManager<T> Build<T>(Func<T> valueFactory)
        {
            return new ContainerControlledInstance<T>(valueFactory);
        }
    }

    //
    // Externaly managed instance
    //  Disposing would be done externaly
    //
    internal class ExternallyControlledInstance<T> : IInstanceManager<T>
    {
        private Func<T> _valueFactory;
        /// <summary>
        /// A weak reference keeps the container from holding the object alive; whoever owns it
        /// externally decides how long it lives.
        /// </summary>
        private WeakReference _instance;
        private readonly Object _sync = new Object();

        public ExternallyControlledInstance(Func<T> valueFactory)
        {
            _valueFactory = valueFactory;
        }

        // Implementation

        public T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sync)
                    {
                        // The factory is called at most once, so an object that has been collected
                        // is never recreated.
                        if (_instance == null)
                        {
                            T obj = _valueFactory();
                            _instance = new WeakReference(obj);
                            _valueFactory = null;
                        }
                    }
                }

                object instance = _instance.Target;
                // After the target has been collected, Instance returns default(T), which is null
                // for reference types.
                return instance == null ? default(T) : (T)instance;
            }
        }

        // Dispose

        public void Dispose()
        {
        }
    }

    internal class ExternallyControlledInstanceFactory : IInstanceManagerFactory
    {
        public IInstanceManager<T> Build<T>(Func<T> valueFactory)
        {
            return new ExternallyControlledInstance<T>(valueFactory);
        }
    }
}
