/*
 * Registers an activator for service type T along with the instance manager factory that controls
 * the lifetime of what the activator creates. When the container composes the part, it builds a
 * ServiceEntry<T>, which asks InstanceManagerFactory for a manager that wraps Activator. Both
 * constructor arguments are checked for null, so any part that is built has a usable activator and
 * factory.
 */
using System;

namespace SolmeTix.Composition
{
    public class CompositionPart<T> : ICompositionPart, IRegistrator
    {
        private readonly Func<T> _activator;
        private readonly IInstanceManagerFactory _instanceManagerFactory;
        private IInstanceManagerFactory _replacedInstanceManagerFactory;


        public CompositionPart(Func<T> activator, IInstanceManagerFactory instanceManagerFactory)
        {
            if (instanceManagerFactory == null)
                throw new ArgumentNullException("instanceManagerFactory");

            if (activator == null)
                throw new ArgumentNullException("activator");

            _activator = activator;
            _instanceManagerFactory = instanceManagerFactory;
        }

        /// <summary>
        /// Defaults to SharedContainerControlled: one instance, created lazily and disposed
        /// together with the container.
        /// </summary>
        public CompositionPart(Func<T> activator)
            : this(activator, InstanceManager.SharedContainerControlled)
        {
        }

        public Func<T> Activator
        {
            get { return _activator; }
        }

        public IInstanceManagerFactory InstanceManagerFactory
        {
            // A replacement factory, when one is set, takes precedence over the one given to the
            // constructor.
            get { return _replacedInstanceManagerFactory ?? _instanceManagerFactory; }
        }

        // ICompositionPart Impl

        IServiceEntry ICompositionPart.BuildServiceEntry()
        {
            // Every call builds a new entry with its own instance manager, so composing the same
            // part twice yields two independent instances.
            return new ServiceEntry<T>(this);
        }

        Type ICompositionPart.ServiceType
        {
            get { return typeof(T); }
        }
    }
}
