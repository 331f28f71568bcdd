using System;
using System.Collections.Generic;

namespace SolmeTix
{
    /// <summary>
    /// HasEntry lets callers check for a registration before asking for an instance.
    /// </summary>
    public interface IServiceLocator
    {
        bool HasEntry(Type serviceType);
        object GetInstance(Type serviceType);
        IEnumerable<object> GetInstances(Type serviceType);
    }
}
