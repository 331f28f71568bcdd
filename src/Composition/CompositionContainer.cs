/*
 * Composes registered parts into a lookup from service type to entries and answers service
 * requests from those entries, falling back to external locators for types with no local entries.
 * The constructor registers the container itself under ICompositionContainer and IServiceLocator,
 * then builds one entry for each part. GetInstance needs at most one local entry, while
 * GetInstances returns all local instances followed by every external one. Dispose disposes each
 * entry's instance manager through the stores and then empties the lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTix.Composition
{
internal class CompositionContainer : ICompositionContainer
    {
        private readonly List<IServiceLocator> _externalResolvers;
        /// <summary>
        /// One EntryStore per service type; each part composed for that type adds one entry to the
        /// store's list.
        /// </summary>
        private readonly Dictionary<Type, EntryStore> _services = new Dictionary<Type, EntryStore>();

        public CompositionContainer(IEnumerable<ICompositionPart> parts, IEnumerable<IServiceLocator> externalResolvers)
        {
            _externalResolvers = new List<IServiceLocator>(externalResolvers);

            // Registering the container under both interfaces means a lookup for either type
            // returns this same container.
            parts = parts.AppendItem(new CompositionPart<ICompositionContainer>(() => this))
                         .AppendItem(new CompositionPart<IServiceLocator>(() => this));

            Compose(parts);


        }

        // Public API

        public object GetInstance(Type serviceType)
        {
            // A type with no store at all goes straight to the external locators.
            EntryStore store = _services.GetOrDefault(serviceType);
            if (store == null)
                return GetExternalInstance(serviceType);


            List<IServiceEntry> entries = GetEntries(store);

            if (entries == null)
                return GetExternalInstance(serviceType);

            // Two parts registered for the same type make this throw, because it cannot choose
            // between them; use GetInstances to get all of them.
            if (entries.Count > 1)
                throw new Exception("Expected zero or one service implementation, \r\n" +
                                    "but current container has many implementations. ServiceType = '{0}'".FormatWith(serviceType));

            return entries[0].Instance;
        }

        public IEnumerable<object> GetInstances(Type serviceType)
        {
            EntryStore store = _services.GetOrDefault(serviceType);
            if (store == null)
                return GetExternalInstances(serviceType);

            List<IServiceEntry> entries = GetEntries(store);
            if (entries == null)
                return GetExternalInstances(serviceType);

            // Local instances come first and external ones follow. Concat is lazy, so the external
            // locators are only queried when the result is enumerated.
            return entries.Select(x => x.Instance)
                          .Concat(GetExternalInstances(serviceType));
        }

        // IDisposable Impl

        public void Dispose()
        {
            // Each store disposes its entries first; clearing the lookup afterwards makes later
            // requests fall through to the external locators.
            foreach (EntryStore store in _services.Values)
                store.Dispose();
            _services.Clear();
        }

        // Other

        private void Compose(IEnumerable<ICompositionPart> parts)
        {
            foreach (ICompositionPart part in parts)
            {
                // Fetches the store for the part's service type, or creates it the first time that
                // type is seen.
                EntryStore store = _services.GetOrAdd(part.ServiceType, x => new EntryStore());

                if (store.NullContextStore == null)
                    store.NullContextStore = new List<IServiceEntry>();
                // The entry is built now, but a shared instance manager only calls the activator
                // when Instance is first read.
                store.NullContextStore.Add(part.BuildServiceEntry());
            }
        }

        private List<IServiceEntry> GetEntries(EntryStore store)
        {
            return store.NullContextStore;
        }

        // Other
        private object GetExternalInstance(Type serviceType)
        {
            List<IServiceLocator> resolvers = _externalResolvers;
            if (resolvers.Count == 0)
                return null;

            // Locators are asked in list order, and the first non-null result wins; for example,
            // if the first returns null and the second returns an object, that object is returned
            // and the remaining locators are not asked.
            object service = resolvers[0].GetInstance(serviceType);

            if (service != null)
                return service;

            for (int i = 1; i < resolvers.Count; i++)
            {
                service = resolvers[i].GetInstance(serviceType);

                if (service != null)
                    return service;
            }
            return null;
        }

        protected IEnumerable<object> GetExternalInstances(Type serviceType)
        {
            List<IServiceLocator> resolvers = _externalResolvers;
            if (resolvers.Count == 0)
                return Enumerable.Empty<object>();

            // Results from all locators are joined in list order, and none are skipped.
            IEnumerable<object> services = resolvers[0].GetInstances(serviceType);

            for (int i = 1; i < resolvers.Count; i++)
            {
                services = services.Concat(resolvers[i].GetInstances(serviceType));
            }

            return services;
        }

        public bool HasEntry(Type serviceType)
        {
            EntryStore store = _services.GetOrDefault(serviceType);
            if (store == null)
                return HasExternalEntry(serviceType);

            List<IServiceEntry> entries = GetEntries(store);

            if (entries == null)
                return HasExternalEntry(serviceType);

            // A local store answers on its own, without consulting the external locators.
            return entries.Count > 0;
        }

        private bool HasExternalEntry(Type serviceType)
        {
            if (_externalResolvers.Count == 0)
                return false;

            for (int i = 0; i < _externalResolvers.Count; ++i)
                if (_externalResolvers[i].HasEntry(serviceType))
                    return true;

            return false;
        }
    }
}
