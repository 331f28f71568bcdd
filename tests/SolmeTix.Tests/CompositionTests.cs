/*
 * Tests for composition. Modules add registrations to a batch, the bootstrapper registers every
 * module before starting any of them, and the static Container resolves instances, with child
 * containers layered over it. The tests cover Register and Replace, NonShared, several instances
 * of one type, lookups that fail, disposal, and an assembly scan that honours the Service, Replace
 * and Ignore attributes. PrioritySolver is checked both for ordering by the Runs attributes and
 * for rejecting cycles, conflicting attributes and duplicates.
 */
using Xunit;

namespace SolmeTix.Tests;

public interface IGreeter { string Greet(); }
public interface IClock { string Now(); }
public class Greeter(string text) : IGreeter { public string Greet() => text; }
/// <summary>
/// Counts its Dispose calls so the test can see the container dispose it exactly once.
/// </summary>
public class Held : IDisposable { public int Disposed; public void Dispose() => Disposed++; }

// Found by the assembly scan (J2).
[Service, Replace] public class ScannedGreeter : IGreeter { public string Greet() => "scanned"; }
/// <summary>
/// Both clocks are marked Service, but the scan skips the Ignore one, so IClock resolves to "noon"
/// alone.
/// </summary>
[Service] public class ScannedClock : IClock { public string Now() => "noon"; }
[Service, Ignore] public class IgnoredClock : IClock { public string Now() => "never"; }
public class ScanView { public string Text; }
/// <summary>
/// Found by the scan; binding copies the frame's text onto the view.
/// </summary>
public class ScannedController : BindingController<ScanView, TextFrame>
{
    protected override void Bind() => View.Text = Frame.Text;
}

public class CompositionTests
{
    sealed class AppModule : Module
    {
        public IGreeter StartedWith;

        public override void RegisterServices(ICompositionBatch batch)
        {
            batch.Register<IGreeter>(() => new Greeter("first"));
            // The replacement overrides the first registration, so both Start and later lookups
            // get "replaced".
            batch.Replace<IGreeter>(() => new Greeter("replaced"));
            // NonShared makes every GetInstance build a new clock.
            batch.Register<IClock>(() => new ScannedClock()).NonShared();
            // Two instances under one type; GetAllInstances returns both in registration order.
            batch.RegisterInstance<object>("one");
            batch.RegisterInstance<object>("two");
            batch.Register<Held>(() => new Held());
        }

        /// <summary>
        /// Start runs only after every module has registered, so this lookup already sees the
        /// replacement.
        /// </summary>
        public override void Start() => StartedWith = Container.GetInstance<IGreeter>();
    }

    [Fact]
    public void Bootstrap_registers_every_module_then_starts_them()
    {
        var module = new AppModule();
        var host = Host.Start(null, module);

        Assert.Equal("replaced", module.StartedWith.Greet());
        // A shared registration gives the same instance through Service<T> and through Container.
        Assert.Same(module.StartedWith, Service<IGreeter>.GetInstance());
        Assert.NotSame(Container.GetInstance<IClock>(), Container.GetInstance<IClock>());
        Assert.Equal(new object[] { "one", "two" }, Container.GetAllInstances<object>());
        Assert.Same(host.Settings, App.Settings);
        Assert.False(Container.HasEntry<IAnalyticsService>());

        // The child's registration shadows the parent's until PopChildContainer, while
        // App.Settings stays the same object throughout.
        Container.PushChildContainer(batch => batch.RegisterInstance<IGreeter>(new Greeter("child")));
        Assert.Equal("child", Container.GetInstance<IGreeter>().Greet());
        Assert.Same(host.Settings, App.Settings);
        Container.PopChildContainer();
        Assert.Equal("replaced", Container.GetInstance<IGreeter>().Greet());

        var held = Container.GetInstance<Held>();
        // Disposing the container disposes the Held instance it created.
        Container.GetInstance<ICompositionContainer>().Dispose();
        Assert.Equal(1, held.Disposed);
    }

    [Fact]
    public void Container_refuses_a_missing_or_doubled_service()
    {
        Host.Start();

        Assert.Throws<Exception>(() => Container.GetInstance<IGreeter>());
        // A missing service throws through GetInstance, while GetInstanceOrDefault returns null.
        Assert.Null(Container.Current.GetInstanceOrDefault<IGreeter>());
        Assert.Throws<Exception>(() => Container.GetInstance<object>());
    }

    [Fact]
    public void Assembly_scan_registers_services_and_controllers()
    {
        Host.Start(batch =>
        {
            batch.Register<IGreeter>(() => new Greeter("registered"));
            batch.RegisterAllAssemblyControllersAndServices(typeof(CompositionTests).Assembly);
        });

        // The scanned greeter is marked Replace, so it wins over the greeter registered in the
        // batch.
        Assert.Equal("scanned", Container.GetInstance<IGreeter>().Greet());
        Assert.Equal("noon", Container.GetInstance<IClock>().Now());

        var view = new ScanView();
        Container.GetInstance<IBindingManager>().Bind(view, new TextFrame { Text = "bound" });
        Assert.Equal("bound", view.Text);
    }

    [RunsBeforeAll] class First { }
    class Second { }
    [RunsAfterTypes(typeof(Second))] class Third { }
    [RunsBeforeTypes(typeof(Second))] class BeforeSecond { }
    [RunsAfterAll] class Last { }

    [Fact]
    public void Priority_solver_orders_by_the_runs_attributes()
    {
        // Trace: First is RunsBeforeAll, BeforeSecond must precede Second, Third must follow
        // Second, and Last is RunsAfterAll, which gives First, BeforeSecond, Second, Third, Last
        // whatever the input order.
        var sorted = new PrioritySolver().Sort(new object[] { new Last(), new Third(), new Second(), new BeforeSecond(), new First() });

        Assert.Equal(new[] { "First", "BeforeSecond", "Second", "Third", "Last" }, sorted.Select(x => x.GetType().Name));
    }

    [RunsBeforeTypes(typeof(Loop2))] class Loop1 { }
    [RunsBeforeTypes(typeof(Loop1))] class Loop2 { }
    [RunsBeforeAll, RunsAfterAll] class Both { }

    [Fact]
    public void Priority_solver_refuses_cycles_and_conflicts()
    {
        var solver = new PrioritySolver();

        // ToList enumerates the whole result inside the lambda, so an error raised while sorting
        // is thrown there; a two-type cycle, one type with both All attributes, and a duplicated
        // type are each refused.
        Assert.Throws<Exception>(() => solver.Sort(new object[] { new Loop1(), new Loop2() }).ToList());
        Assert.Throws<Exception>(() => solver.Sort(new object[] { new Both(), new Second() }).ToList());
        Assert.Throws<ArgumentException>(() => solver.Sort(new object[] { new Second(), new Second() }).ToList());
    }
}
