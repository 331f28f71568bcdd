/*
 * Connects a part to an instance manager built from the part's factory and activator when the
 * entry is constructed. Both the typed and untyped Instance properties, and Dispose, forward to
 * that manager.
 */
using System;

namespace SolmeTix.Composition
{
    internal class ServiceEntry<T> : IServiceEntry
    {
        private readonly IInstanceManager<T> _instanceManager;

        public ServiceEntry(CompositionPart<T> part)
        {
            _instanceManager = part.InstanceManagerFactory.Build(part.Activator);
        }

        public T Instance
        {
            get { return _instanceManager.Instance; }
        }

        object IServiceEntry.Instance
        {
            get { return Instance; }
        }


        public void Dispose()
        {
            _instanceManager.Dispose();
        }
    }
}
