/*
 * Builds the global service container from a set of modules in two passes. Each distinct module
 * type registers its services into one CompositionBatch. The batch is then built and installed as
 * Container's provider, and only after that is each module started. Starting after the provider is
 * set lets Start resolve services registered by any module.
 */
namespace SolmeTix;

public sealed class BootstrapperRunner
{
    public void Run(params Module[] modules)
    {
        var batch = new CompositionBatch();
        // SolmeTixModule is placed first so the later modules can Replace or add to its
        // registrations.
        var localModules = modules.PrependItem<Module>(new SolmeTixModule()).ToList();
        // Only the first module of each runtime type takes part; a second instance of the same
        // type is skipped in both passes.
        var registeredModuleTypes = new HashSet<Type>();

        // Module registration
        foreach (var module in localModules)
        {
            var moduleType = module.GetType();

            if (!registeredModuleTypes.Contains(moduleType))
            {
                module.RegisterServices(batch);
                registeredModuleTypes.Add(moduleType);
            }
        }

        var container = batch.BuildContainer();

        Container.SetProvider(() => container);
        // Cleared so the start pass applies the same first-instance-per-type rule.
        registeredModuleTypes.Clear();

        // Starting modules
        foreach (var module in localModules)
        {
            var moduleType = module.GetType();

            if (!registeredModuleTypes.Contains(moduleType))
            {
                module.Start();
                registeredModuleTypes.Add(moduleType);
            }
        }
    }
}
