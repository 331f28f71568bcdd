/*
 * Shared factories for three lifetimes: one cached instance disposed by its container, one cached
 * instance held only weakly and never disposed, and a new instance per request.
 */
namespace SolmeTix;

public static class InstanceManager
{
    public static readonly IInstanceManagerFactory SharedContainerControlled = new ContainerControlledInstanceFactory();
    public static readonly IInstanceManagerFactory SharedExternallyControlled = new ExternallyControlledInstanceFactory();
    public static readonly IInstanceManagerFactory NonShared = new NonSharedInstanceFactory();
}
