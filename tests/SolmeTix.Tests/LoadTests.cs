/*
 * Checks that the library's generated registration runs to its end, and that every member it
 * declares a dynamic dependency on exists in the built assembly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using SolmeTix.Trimming;
using Xunit;

namespace SolmeTix.Tests;

public class LoadTests
{
    [Fact]
    public void Library_loads_and_has_every_member_its_registration_names()
    {
        var module = typeof(Frame).Module;
        // Runs the module initializer now, so registration errors surface in this test.
        RuntimeHelpers.RunModuleConstructor(module.ModuleHandle);

        var types = ReflectionTypes.GetTypes(module.Assembly).ToList();
        Assert.Contains(typeof(PageVM), types);
        // The last type the initializer registers, so none before it threw.
        Assert.Equal("ControllerFactoryWrapper", types.Last().Name);

        var initialize = module.Assembly.GetType("SolmeTix.Generated.ReflectionRegistration", true)
            .GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static);
        var missing = initialize.GetCustomAttributes<DynamicDependencyAttribute>()
            .Where(x => Type.GetType($"{x.TypeName.Replace('/', '+')}, {x.AssemblyName}", true)
                .GetMember(x.MemberSignature.Split("``")[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .Length == 0)
            .Select(x => $"{x.TypeName}.{x.MemberSignature}");
        Assert.Empty(missing);
    }
}
