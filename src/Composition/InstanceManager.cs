namespace SolmeTix.Composition
{
    public static class InstanceManager
    {
        /// <summary>
        /// Container controlled shared instance
        /// </summary>
        public static readonly IInstanceManagerFactory SharedContainerControlled = new ContainerControlledInstanceFactory();

        /// <summary>
        /// Externally controlled shared instance
        /// </summary>
        public static readonly IInstanceManagerFactory SharedExternallyControlled = new ExternallyControlledInstanceFactory();

        /// <summary>
        /// Non-shared instance
        /// </summary>
        public static readonly IInstanceManagerFactory NonShared = new NonSharedInstanceFactory();
    }
}
