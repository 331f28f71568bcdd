using System.Runtime.CompilerServices;
using SolmeTix.Trimming;
using Xunit;

namespace SolmeTix.Tests;

public class LoadTests
{
    [Fact]
    public void Library_loads_and_registers_its_reflection_types()
    {
        var module = typeof(Frame).Module;
        RuntimeHelpers.RunModuleConstructor(module.ModuleHandle);

        var types = ReflectionTypes.GetTypes(module.Assembly).ToList();
        Assert.Contains(typeof(PageVM), types);
        Assert.Contains(typeof(ErrorPanelFrame), types);
        // The last type the initializer registers, so none before it threw.
        Assert.Equal("ControllerFactoryWrapper", types.Last().Name);
    }
}
