/*
 * Declares a registration record naming the service type and the factory that manages its
 * instances.
 */
using System;

namespace SolmeTix
{
    public interface IRegistrator
    {
        Type ServiceType { get; }
        IInstanceManagerFactory InstanceManagerFactory { get; set; }
    }
}
