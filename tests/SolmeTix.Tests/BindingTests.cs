/*
 * Tests for the binding manager and its controllers. Each test starts a fresh host, registers
 * controllers and sometimes a filter, binds views to frames, and checks which controllers ran, in
 * what order, and which subscriptions stayed live. Controllers are matched by the view and frame
 * types they declare, ordered by the Runs attributes, and unbound in reverse order. Tests that
 * depend on notifications or async bind faults pump the host's main-thread queue, because those
 * arrive there. Calls is static and is cleared only by Start, so any test that reads it must go
 * through Start first.
 */
using System.Collections.ObjectModel;
using Xunit;

namespace SolmeTix.Tests;

public class BindingTests
{
    static readonly List<string> Calls = new List<string>();

    class FirstController : BindingController<View, TextFrame>
    {
        protected override void Bind() => Calls.Add("bind first");
        protected override void Unbind() => Calls.Add("unbind first");
    }

    /// <summary>
    /// SecondController is registered before FirstController and declares the wider ITextFrame, yet
    /// this attribute makes it bind after FirstController.
    /// </summary>
    [RunsAfterTypes(typeof(FirstController))]
    class SecondController : BindingController<View, ITextFrame>
    {
        protected override void Bind() => Calls.Add("bind second");
        protected override void Unbind() => Calls.Add("unbind second");
    }

    /// <summary>
    /// The filter registered below returns true for this type and it has no Required attribute, so
    /// it is never bound.
    /// </summary>
    class SkippedController : BindingController<View, TextFrame>
    {
        protected override void Bind() => Calls.Add("bind skipped");
    }

    [Required]
    class RequiredController : BindingController<View, TextFrame>
    {
        protected override void Bind() => Calls.Add("bind required");
    }

    /// <summary>
    /// Declares string as its view type, so it never matches a View.
    /// </summary>
    class OtherViewController : BindingController<string, TextFrame>
    {
        protected override void Bind() => Calls.Add("bind other view");
    }

    static IBindingManager Start()
    {
        Calls.Clear();
        Host.Start(batch =>
        {
            batch.RegisterController(() => new SecondController());
            batch.RegisterController(() => new SkippedController());
            batch.RegisterController(() => new FirstController());
            batch.RegisterController(typeof(RequiredController), () => new RequiredController());
            batch.RegisterController(() => new OtherViewController());
            // First and Second make the predicate false and are bound; Skipped, Required and
            // OtherView make it true. Of those, only Required is bound anyway, which shows that a
            // true result leaves a controller out unless it is marked Required.
            batch.RegisterInstance<IControllerFilter>(new ControllerFilter(type => type != typeof(FirstController) && type != typeof(SecondController)));
        });
        return Container.GetInstance<IBindingManager>();
    }

    [Fact]
    public void Binding_creates_fitting_controllers_in_priority_order_and_unbinding_reverses_it()
    {
        var manager = Start();
        var frame = new TextFrame();
        var events = new List<string>();
        frame.Binded += () => events.Add("binded");
        frame.Unbinded += () => events.Add("unbinded");
        frame.RunWhenCleanup(() => events.Add("cleanup"));
        var view = new View();
        var secondView = new View();

        manager.Bind(view, frame);
        manager.Bind(secondView, frame);
        // Each Bind runs the full set in priority order, First, Second, Required, once per view.
        Assert.Equal(new[] { "bind first", "bind second", "bind required", "bind first", "bind second", "bind required" }, Calls);
        // Binded fires only for the frame's first binding, not for the second view.
        Assert.Equal(new[] { "binded" }, events);
        Assert.Same(frame, manager.GetViewBinding(view).Frame);
        Assert.Equal(2, manager.GetFrameBindings(frame).Length);

        Calls.Clear();
        manager.Unbind(view);
        // Unbinding runs in reverse order; RequiredController overrides no Unbind, so it adds
        // nothing.
        Assert.Equal(new[] { "unbind second", "unbind first" }, Calls);
        // The frame is still bound to secondView, so neither Unbinded nor the cleanup action has
        // run yet.
        Assert.Equal(new[] { "binded" }, events);
        manager.Unbind(secondView);
        // Once the last binding is removed, Unbinded fires and then the cleanup action runs.
        Assert.Equal(new[] { "binded", "unbinded", "cleanup" }, events);
        Assert.Null(manager.GetViewBinding(view));
    }

    [Fact]
    public void Binding_lists_controller_types_and_refuses_a_second_frame_for_a_view()
    {
        var manager = Start();
        var view = new View();

        // The result can include controllers other than this class's, so only the nested ones are
        // compared; their order matches the bind order above, and the filtered-out
        // SkippedController is absent.
        Assert.Equal(new[] { typeof(FirstController), typeof(SecondController), typeof(RequiredController) },
            manager.GetOrderedControllerTypes(view, new TextFrame()).Where(x => x.DeclaringType == typeof(BindingTests)));
        manager.Bind(view, new TextFrame());
        // A view that is already bound refuses a second frame, and a null view is rejected with
        // ArgumentNullException.
        Assert.Throws<ArgumentException>(() => manager.Bind(view, new TextFrame()));
        Assert.Throws<ArgumentNullException>(() => manager.Bind(null, new TextFrame()));
    }

    record Ping;

    class Model : Frame
    {
        public readonly Property<int> Count = new Property<int>();
        public readonly ObservableCollection<Property<int>> Items = new ObservableCollection<Property<int>> { new Property<int>() };
        public readonly ListFrame<string> List = new ListFrame<string>();
    }

    class SubscribingController : BindingController<View, Model>
    {
        public readonly List<string> Seen = new List<string>();

        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, name => Seen.Add("property " + name));
            SubscribeOnValueChanged(Frame.Count, () => Seen.Add("value"));
            SubscribeOnCollectionChanged(Frame.Items, () => Seen.Add("collection"));
            SubscribeOnItemPropertyChanged(Frame.Items, (sender, e) => Seen.Add("item"));
            SubscribeOnDataSourceChanged(Frame.List, () => Seen.Add("data source"));
            SubscribeOnEvent(Frame, nameof(Frame.ExtentionsChanged), new Action(() => Seen.Add("event")));
            SubscribeOn<Ping>(() => Seen.Add("bus"));
            RunWhenUnbind(() => Seen.Add("unbind"));
        }
    }

    [Fact]
    public void Controller_subscriptions_reach_it_while_bound_and_end_on_unbind()
    {
        var controller = new SubscribingController();
        var host = Host.Start(batch => batch.RegisterController(() => controller));
        var manager = Container.GetInstance<IBindingManager>();
        var frame = new Model();
        var view = new View();
        // Trips every subscription once, then drains the main queue so that notifications posted
        // there, such as the bus message, arrive.
        void ChangeEverything()
        {
            // Toggling instead of setting true means a second call still counts as a change.
            frame.Selected = !frame.Selected;
            frame.Count.Value++;
            frame.Items[0].Value++;
            frame.Items.Add(new Property<int>());
            frame.List.DataSource = new ObservableCollection<string>();
            frame.List.DataSource.Add("item");
            frame.ExtendBy("part");
            GlobalMessageBus.Publish(new Ping());
            host.Main.Drain();
        }

        manager.Bind(view, frame);
        ChangeEverything();
        // "data source" appears twice: once for replacing DataSource and once for adding an item
        // to the new collection.
        Assert.Equal(new[] { "property Selected", "value", "item", "collection", "data source", "data source", "event", "bus" }, controller.Seen);

        controller.Seen.Clear();
        var cleared = frame.Items[0];
        // The cleared item's later change is not reported, so item subscriptions follow membership
        // in the collection; only the Clear itself is recorded.
        frame.Items.Clear();
        cleared.Value++;
        Assert.Equal(new[] { "collection" }, controller.Seen);
        // Putting the item back keeps Items[0] valid for the next ChangeEverything call.
        frame.Items.Add(cleared);

        controller.Seen.Clear();
        manager.Unbind(view);
        ChangeEverything();
        // After Unbind only the RunWhenUnbind action has run; none of the subscriptions fire.
        Assert.Equal(new[] { "unbind" }, controller.Seen);
    }

    class LoadingController : CancellableBindingController<View, TextFrame>
    {
        public CancellationToken Loading;
        protected override void Bind() => Loading = RecreateToken();
    }

    class FrameLoadingController : CancellableController<TextFrame>
    {
        public CancellationToken Loading;
        protected override void Bind() => Loading = RecreateToken();
    }

    [Fact]
    public void Cancellable_controllers_cancel_their_work_on_unbind()
    {
        var viewController = new LoadingController();
        var frameController = new FrameLoadingController();
        Host.Start(batch =>
        {
            batch.RegisterController(() => viewController);
            batch.RegisterController(() => frameController);
        });
        var manager = Container.GetInstance<IBindingManager>();
        var view = new View();

        manager.Bind(view, new TextFrame());
        // RecreateToken hands out a token that is still live while the controller is bound.
        Assert.False(viewController.Loading.IsCancellationRequested || frameController.Loading.IsCancellationRequested);
        manager.Unbind(view);
        // Unbind cancels the token of both the view-and-frame controller and the frame-only
        // controller.
        Assert.True(viewController.Loading.IsCancellationRequested && frameController.Loading.IsCancellationRequested);
    }

    class AsyncController : BindingController<View, TextFrame>
    {
        public readonly List<Exception> Faults = new List<Exception>();
        /// <summary>
        /// With an async bind, an exception thrown in Bind does not surface from the Bind call; it
        /// goes to OnBindTaskFault instead.
        /// </summary>
        protected override bool NeedAsyncBind => true;
        protected override void Bind() => throw new InvalidOperationException("bind failed");
        protected override void OnBindTaskFault(Exception ex) => Faults.Add(ex);
    }

    [Fact]
    public void An_async_bind_fault_reaches_the_controller_on_the_main_thread()
    {
        var controller = new AsyncController();
        var host = Host.Start(batch => batch.RegisterController(() => controller));

        Container.GetInstance<IBindingManager>().Bind(new View(), new TextFrame());
        // Pumps the main queue until the fault arrives, which shows that the fault is delivered
        // through that queue.
        host.Main.RunUntil(() => controller.Faults.Count == 1);
        Assert.Equal("bind failed", controller.Faults[0].Message);
    }

    class LateAsyncController : BindingController<View, TextFrame>
    {
        /// <summary>
        /// Started signals that Bind has begun, Go holds Bind until the test has unbound, and Done
        /// marks that the late subscription has been made; each wait is bounded at 5000 ms so a
        /// stuck run fails instead of hanging.
        /// </summary>
        public readonly ManualResetEventSlim Started = new ManualResetEventSlim(), Go = new ManualResetEventSlim(), Done = new ManualResetEventSlim();
        public int Changes;
        protected override bool NeedAsyncBind => true;
        protected override void Bind()
        {
            Started.Set();
            Go.Wait(5000);
            SubscribeOnPropertyChanged(Frame, name => Changes++);
            Done.Set();
        }
    }

    [Fact]
    public void An_async_bind_that_ends_after_unbind_leaves_no_subscription()
    {
        var controller = new LateAsyncController();
        Host.Start(batch => batch.RegisterController(() => controller));
        var manager = Container.GetInstance<IBindingManager>();
        var view = new View();
        var frame = new TextFrame();

        manager.Bind(view, frame);
        Assert.True(controller.Started.Wait(5000));
        // The view is unbound while Bind is still blocked, so the subscription below is made after
        // Unbind.
        manager.Unbind(view);
        controller.Go.Set();
        Assert.True(controller.Done.Wait(5000));
        frame.Text = "changed";
        // A subscription made after Unbind must not be live, so the text change is never counted.
        Assert.Equal(0, controller.Changes);
    }

    [Fact]
    public void Indicators_show_while_a_task_runs()
    {
        var host = Host.Start();
        var indicator = new IndicatorFrame();
        var running = new TaskCompletionSource<int>();

        // While the task is pending and the queue is drained, the indicator exists and is visible;
        // once the task completes, Exists turns false.
        var task = running.Task.AttachIndicator(indicator);
        host.Main.Drain();
        Assert.True(indicator.Exists && indicator.IsVisible());
        running.SetResult(1);
        host.Main.RunUntil(() => task.IsCompleted && !indicator.Exists);
        Assert.False(indicator.IsVisible());

        // Attaching to a task that has already completed returns the very same task.
        Assert.Same(task, task.AttachIndicator(indicator));

        var failing = new TaskCompletionSource<int>();
        // The test checks only that Exists is true while the task is pending, and false again
        // after it has faulted and the queue has run.
        var faultIndicated = failing.Task.AttachFaultIndicator(indicator, nameof(IndicatorFrame.Exists));
        host.Main.Drain();
        Assert.True(indicator.Exists);
        failing.SetException(new Exception());
        host.Main.RunUntil(() => faultIndicated.IsCompleted && !indicator.Exists);
    }

    [Fact]
    public void Error_panel_shows_its_message_and_calls_back_once_when_hidden()
    {
        Host.Start();
        var panel = new ErrorPanelFrame();
        // The constructor leaves the panel hidden.
        Assert.False(panel.IsVisible());
        var closed = 0;

        panel.Show("Error", "failed", () => closed++);
        Assert.True(panel.IsVisible());
        Assert.Equal("Error", panel.Title.Text);
        Assert.Equal("failed", ((IErrorPanelFrame)panel).ErrorMessage.DisplayText);
        panel.Hide();
        // The second Hide finds no callback, so closed stays at 1.
        panel.Hide();
        Assert.False(panel.IsVisible());
        Assert.Equal(1, closed);

        panel.Show("again", null);
        // The two-argument Show has cleared the title set by the earlier call.
        Assert.Null(panel.Title.Text);
        Assert.Equal("again", panel.ErrorMessage.Text);
    }
}
