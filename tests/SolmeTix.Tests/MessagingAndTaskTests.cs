using System.Runtime.CompilerServices;
using Xunit;

namespace SolmeTix.Tests;

public class MessagingAndTaskTests
{
    record Ping(string Text);

    sealed class Receiver(List<string> received)
    {
        /// <summary>
        /// Instance method that is subscribed weakly, so delivery lasts only while the Receiver is
        /// alive.
        /// </summary>
        public void On(Ping ping) => received.Add("weak " + ping.Text);
    }

    static readonly List<string> StaticReceived = new List<string>();
    static void OnStatic(Ping ping) => StaticReceived.Add("static " + ping.Text);

    [Fact]
    public void Message_bus_delivers_to_strong_weak_and_main_thread_subscribers()
    {
        var host = Host.Start();
        var received = new List<string>();
        var receiver = new Receiver(received);

        var strong = GlobalMessageBus.SubscribeOn<Ping>(ping => received.Add("strong " + ping.Text));
        GlobalMessageBus.SubscribeOn<Ping>(receiver.On, false, SubscribtionCallingThread.Unspecified);
        // Main-thread subscription: nothing arrives until host.Main.Drain runs the queued
        // delivery.
        GlobalMessageBus.SubscribeOn<Ping>(ping => received.Add("main " + ping.Text), true, SubscribtionCallingThread.MainThread);

        GlobalMessageBus.Publish(new Ping("a"));
        // Strong and weak subscribers are called during Publish, in the order they subscribed; the
        // main-thread delivery is still queued.
        Assert.Equal(new[] { "strong a", "weak a" }, received);
        host.Main.Drain();
        Assert.Equal(new[] { "strong a", "weak a", "main a" }, received);

        GlobalMessageBus.Unsubscribe(strong);
        GlobalMessageBus.Publish(new Ping("b"));
        host.Main.Drain();
        Assert.Equal(new[] { "strong a", "weak a", "main a", "weak b", "main b" }, received);
        // Keeps receiver reachable up to here, so the weak subscription still delivers "weak b".
        GC.KeepAlive(receiver);

        // The library's other bus holds a static handler weakly too.
        var bus = new SolmeTix.MessageBus.InMemoryMessageBus();
        StaticReceived.Clear();
        bus.SubscribeOn<Ping>(OnStatic, false, SubscribtionCallingThread.Unspecified);
        bus.Publish(new Ping("c"));
        Assert.Equal(new[] { "static c" }, StaticReceived);
    }

    /// <summary>
    /// NoInlining keeps the Receiver out of the test's own frame, so nothing roots it once this
    /// method returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void SubscribeWeakly(List<string> received) =>
        GlobalMessageBus.SubscribeOn<Ping>(new Receiver(received).On, false, SubscribtionCallingThread.Unspecified);

    [Fact]
    public void Message_bus_drops_a_collected_weak_subscriber_and_keys_by_exact_type()
    {
        Host.Start();
        var received = new List<string>();
        SubscribeWeakly(received);
        // Subscribed to object, not Ping; receiving nothing shows that delivery goes by the exact
        // published type.
        GlobalMessageBus.SubscribeOn<object>(x => received.Add("object"));

        GC.Collect();
        GC.WaitForPendingFinalizers();
        GlobalMessageBus.Publish(new Ping("a"));

        Assert.Empty(received);
    }

    [Fact]
    public void Task_helpers_run_handlers_on_the_main_thread_and_forward_results_and_faults()
    {
        var host = Host.Start();
        var completedWith = 0;
        // The handler runs on a drain inside RunUntil, and the returned task still carries the
        // value 5.
        var completed = Task.Run(() => 5).OnCompletedOnUI(value => completedWith = value);
        host.Main.RunUntil(() => completedWith == 5);
        Assert.Equal(5, completed.Result);

        Exception handled = null;
        var continued = false;
        var faulted = Task.Run(new Func<int>(() => throw new InvalidOperationException("boom")))
            .OnFaultOnUI(ex => handled = ex)
            .OnContinueOnUI(() => continued = true);
        // The chained task stays faulted after both handlers, so waiting on it throws.
        Assert.Throws<AggregateException>(() => faulted.Wait());
        host.Main.RunUntil(() => continued);

        Assert.IsType<InvalidOperationException>(handled);
        Assert.True(faulted.IsFaulted);
        Assert.Equal("boom", faulted.Exception.GetLowestBaseException().Message);
    }

    [Fact]
    public void Awaiting_the_switch_resumes_on_the_main_thread()
    {
        var host = Host.Start();
        async Task<bool> Switch()
        {
            await Task.Yield();
            await TaskDispatchingExtentionMethods.SwitchOffMainThreadAsync();
            // The test expects each switch to resume on the thread draining host.Main, which
            // RunUntil below provides.
            var first = Dispatcher.IsMainThread;
            await Task.Run(() => { }).ConfigureAwait(false);
            await AwaitExtensions.SwitchOffMainThreadAsync();
            return first && Dispatcher.IsMainThread;
        }

        var resumed = Task.Run(Switch);
        host.Main.RunUntil(() => resumed.IsCompleted);
        Assert.True(resumed.Result);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void FaultAndDrop(Host host, Action<Exception> handler)
    {
        var handled = false;
        var task = Task.Run(new Action(() => throw new InvalidOperationException("dropped")))
            .OnFaultOnUI(ex => { handled = true; handler(ex); });
        host.Main.RunUntil(() => task.IsCompleted);
        // A handler that rethrows makes Drain throw; the catch swallows that exception so the
        // check can go on.
        try { host.Main.RunUntil(() => handled); } catch (InvalidOperationException) { }
    }

    static bool ReportedUnobserved(Action drop)
    {
        var reported = false;
        EventHandler<UnobservedTaskExceptionEventArgs> onUnobserved = (sender, e) =>
            reported |= e.Exception.GetLowestBaseException().Message == "dropped";
        TaskScheduler.UnobservedTaskException += onUnobserved;
        try
        {
            drop();
            // Several passes of collecting and waiting for finalizers give the dropped task's
            // finalizer the chance to raise the event.
            for (var i = 0; i < 3; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return reported;
        }
        finally
        {
            // Unsubscribed in finally, so the handler never outlives this check.
            TaskScheduler.UnobservedTaskException -= onUnobserved;
        }
    }

    [Fact]
    public void A_handled_fault_is_not_reported_unobserved_but_one_whose_handler_throws_is()
    {
        var host = Host.Start();

        Assert.False(ReportedUnobserved(() => FaultAndDrop(host, ex => { })));
        Assert.True(ReportedUnobserved(() => FaultAndDrop(host, ex => throw ex)));
    }

    [Fact]
    public void Timers_fire_through_the_host_timer_factory()
    {
        var host = Host.Start();
        var fired = "";
        Timer.Main.SheduleAction("once", state => fired = state, 5);
        var repeats = 0;
        // Background ticks run on timer threads, which is why the count uses Interlocked here and
        // Volatile.Read in the wait.
        var repeating = Timer.Background.Repeat(() => Interlocked.Increment(ref repeats), 5);

        // Draining runs the main-thread action, which receives "once" as its state.
        host.Main.RunUntil(() => fired == "once" && Volatile.Read(ref repeats) >= 2);
        repeating.Dispose();

        var delay = Task.Factory.Delay(5);
        host.Main.RunUntil(() => delay.IsCompleted);
    }

    [Fact]
    public void RepeatTaskIfFailed_retries_up_to_the_count_and_reports_the_last_failure()
    {
        var host = Host.Start();
        var attempts = 0;
        // Attempts 1 and 2 throw and the third succeeds, so with a count of 3 the task completes
        // successfully after three calls.
        var succeeded = Task.Factory.RepeatTaskIfFailed(() => { if (++attempts < 3) throw new Exception(); }, 1, 3);
        host.Main.RunUntil(() => succeeded.IsCompleted);
        Assert.True(succeeded.IsCompletedSuccessfully);
        Assert.Equal(3, attempts);

        var calls = 0;
        // Both of the 2 allowed calls throw, and the failure reported is the one from call 2,
        // "last 2".
        var failed = new TaskFactory<int>().RepeatTaskIfFailed(new Func<int>(() => { calls++; throw new Exception("last " + calls); }), 1, 2);
        host.Main.RunUntil(() => failed.IsCompleted);
        Assert.Equal("last 2", failed.Exception.GetLowestBaseException().Message);
    }
}
