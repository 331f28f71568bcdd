/*
 * Registers a host module through the bootstrapper, then builds three frames: a title, a list of
 * strings, and a button whose action adds to the list and changes the title. It binds each frame
 * to a named console view through the binding manager and runs the button's action. Work that the
 * library posts through BeginInvoke waits in MainThreadQueue and runs only when Drain is called at
 * the end, so anything it prints comes after the "-- the button is clicked" line.
 * ConsoleViewController serves every ConsoleView and frame pair, and it prints a view's line only
 * when the text differs from what it last printed.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using SolmeTix;
using SolmeTix.Services;
using ITimer = SolmeTix.ITimer;

// A console app playing the host: it hands the library a main-thread queue, timers and a log,
// binds real frames to console "views" and prints what the views show.
var mainThread = new MainThreadQueue();
// The module runs before the Container lookup below, so the dispatcher, the timer factory, the log
// and the console controller are registered by the time the binding manager is resolved.
new BootstrapperRunner().Run(new HostModule(mainThread));

var title = new TextFrame { Text = "Shopping list" };
var list = new ListFrame<string> { DataSource = new ObservableCollection<string> { "milk", "bread" } };
var button = new ButtonFrame { Text = "Add eggs" };
// The action changes both the list's data source and the title's text; each change reaches the
// console through the subscriptions the controller made when it was bound.
button.Execute = () =>
{
    list.DataSource.Add("eggs");
    title.Text = "Shopping list (updated)";
};

var binding = Container.GetInstance<IBindingManager>();
// Each Bind prints the frame's current state straight away, because the controller's Bind ends
// with a call to Show.
binding.Bind(new ConsoleView("title"), title);
binding.Bind(new ConsoleView("list"), list);
binding.Bind(new ConsoleView("button"), button);

Console.WriteLine("-- the button is clicked");
((ICommandFrame)button).Execute();
// Runs the queued main-thread actions on this thread; without this call, anything posted through
// BeginInvoke would never run before the program exits.
mainThread.Drain();

/// <summary>
/// The same MainThreadQueue instance is registered as the dispatcher and is also the target that
/// main timers post to, so both kinds of main-thread work run in the same Drain.
/// </summary>
sealed class HostModule(MainThreadQueue mainThread) : Module
{
    public override void RegisterServices(ICompositionBatch batch)
    {
        batch.RegisterInstance<IMainThreadDispatcher>(mainThread);
        batch.RegisterInstance<ITimerFactory>(new TimerFactory(mainThread));
        batch.RegisterInstance<ILogService>(new ConsoleLogService());
        // The factory returns a new ConsoleViewController on each call, so every controller made
        // this way keeps its own last-shown text.
        batch.RegisterController(() => new ConsoleViewController());
    }
}

/// <summary>
/// Main-thread work waits in a queue until the program drains it.
/// </summary>
sealed class MainThreadQueue : IMainThreadDispatcher
{
    readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
    /// <summary>
    /// The thread that constructs the queue counts as the main thread; IsMainThread compares
    /// against this id.
    /// </summary>
    readonly int _mainThreadId = Environment.CurrentManagedThreadId;

    public bool IsMainThread => Environment.CurrentManagedThreadId == _mainThreadId;

    /// <summary>
    /// Only enqueues, even when called on the main thread, so nothing runs until Drain.
    /// </summary>
    public void BeginInvoke(Action action) => _queue.Enqueue(action);

    public void Drain()
    {
        // Loops until the queue is empty, so actions that are enqueued by other actions during the
        // drain also run in this same call.
        while (_queue.TryDequeue(out var action))
            action();
    }
}

sealed class TimerFactory(MainThreadQueue mainThread) : ITimerFactory
{
    /// <summary>
    /// System.Threading.Timer fires on a pool thread; this wrapper only posts the callback, so a
    /// main timer's callback runs at the next Drain.
    /// </summary>
    public ITimer CreateAndStartMainTimer(Action<ITimer> callback, object state, int dueTime, int period)
        => new ThreadingTimer(timer => mainThread.BeginInvoke(() => callback(timer)), state, dueTime, period);

    /// <summary>
    /// A background timer calls the callback directly on the timer's thread.
    /// </summary>
    public ITimer CreateAndStartBackgroundTimer(Action<ITimer> callback, object state, int dueTime, int period)
        => new ThreadingTimer(callback, state, dueTime, period);

    sealed class ThreadingTimer : ITimer
    {
        readonly System.Threading.Timer _timer;

        public ThreadingTimer(Action<ITimer> callback, object state, int dueTime, int period)
        {
            State = state;
            Period = period;
            // The callback receives the wrapper rather than the state, which is why the underlying
            // timer is given null while State is kept on the wrapper; dueTime and period are in
            // milliseconds.
            _timer = new System.Threading.Timer(_ => callback(this), null, dueTime, period);
        }

        public int Period { get; }
        public object State { get; }
        public void Dispose() => _timer.Dispose();
    }
}

sealed class ConsoleView(string name)
{
    public string Name { get; } = name;
}

/// <summary>
/// Shows a frame on its console view, again whenever what it shows changes.
/// </summary>
sealed class ConsoleViewController : BindingController<ConsoleView, IFrame>
{
    /// <summary>
    /// Starts as null, so a frame whose first shown text is also null prints nothing when it is
    /// bound.
    /// </summary>
    string _shown;

    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, _ => Show());
        if (Frame is IDataSourceProvider list)
            SubscribeOnDataSourceChanged(list, Show);
        Show();
    }

    void Show()
    {
        // The arms are tried in order, so a ButtonFrame is shown as "[text]" before the general
        // ITextFrame arm is considered; a list joins its items, for example "milk, bread, eggs".
        var shown = Frame switch
        {
            ButtonFrame button => $"[{button.DisplayText}]",
            ITextFrame text => text.DisplayText,
            IDataSourceProvider list => string.Join(", ", list.DataSource.Cast<object>()),
            _ => Frame.ToString(),
        };
        // A change that leaves the shown text the same prints nothing.
        if (shown == _shown)
            return;
        _shown = shown;
        Console.WriteLine($"{View.Name}: {shown}");
    }
}
