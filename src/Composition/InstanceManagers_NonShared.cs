/*
 * Creates a new instance on each access by calling the factory, and keeps nothing. Dispose does
 * nothing, so instances created this way are never disposed by the container.
 */
using System;

namespace SolmeTix.Composition
{
    internal class NonSharedInstance<T> : IInstanceManager<T>
    {
        private readonly Func<T> _valueFactory;

        public NonSharedInstance(Func<T> valueFactory)
        {
            _valueFactory = valueFactory;
        }

        // Implementation

        public T Instance
        {
            // Each read calls the factory, so two reads give two separate objects when the factory
            // builds new ones.
            get { return _valueFactory(); }
        }

        // Dispose

        public void Dispose()
        {
        }
    }

    internal class NonSharedInstanceFactory : IInstanceManagerFactory
    {
        public IInstanceManager<T> Build<T>(Func<T> valueFactory)
        {
            return new NonSharedInstance<T>(valueFactory);
        }
    }
}
