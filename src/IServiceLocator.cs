using System;
using System.Collections.Generic;

namespace SolmeTix;

/// <summary>
/// Resolves service instances by type; implementations may fall back to further locators.
/// </summary>
public interface IServiceLocator
{
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <param name="serviceType">Type of the service.</param>
    /// <returns>An instance of the service.</returns>
    object? GetInstance(Type serviceType);

    /// <summary>
    /// Gets all instances.
    /// </summary>
    /// <param name="serviceType">Type of the service.</param>
    /// <returns>Sequence of service instance objects.</returns>
    IEnumerable<object> GetInstances(Type serviceType);

    /// <summary>
    /// True when at least one implementation can be resolved here or through a fallback locator.
    /// </summary>
    bool HasEntry(Type serviceType);
}
