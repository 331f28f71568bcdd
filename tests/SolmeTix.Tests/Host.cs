using System.Collections.Concurrent;
using System.Globalization;
using SolmeTix.Services;
using Xunit;

// The library keeps its container in a static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolmeTix.Tests;

/// <summary>
/// The plainest host: what an app hands the library (../shared/JOBS.md), registered by a module
/// that BootstrapperRunner runs like any app's.
/// </summary>
public sealed class Host : Module
{
    /// <summary>
    /// Created with the host, so the thread that calls Host.Start becomes the main thread that
    /// IsMainThread compares against.
    /// </summary>
    public readonly MainThread Main = new MainThread();
    public readonly Settings Settings = new Settings();
    public readonly DeviceInfo DeviceInfo = new DeviceInfo();
    public readonly Network Network = new Network();
    public readonly LogRecorder Log = new LogRecorder();
    Action<ICompositionBatch> _register;

    public static Host Start(Action<ICompositionBatch> register = null, params Module[] modules)
    {
        // The callback is stored before Run, since registration happens while Run executes.
        var host = new Host { _register = register };
        // The host module comes first in the array, ahead of any modules the test passes.
        new BootstrapperRunner().Run(modules.Prepend(host).ToArray());
        return host;
    }

    public override void RegisterServices(ICompositionBatch batch)
    {
        batch.RegisterInstance<IMainThreadDispatcher>(Main);
        // Timers get the host's queue, so main-thread timer callbacks wait for a drain like any
        // other main-thread work.
        batch.RegisterInstance<ITimerFactory>(new Timers(Main));
        batch.RegisterInstance<IAppKeyValueStore>(Settings);
        batch.RegisterInstance<IApplicationInfo>(new AppInfo());
        batch.RegisterInstance<IDeviceInfo>(DeviceInfo);
        batch.RegisterInstance<INetworkService>(Network);
        batch.RegisterInstance<ILogService>(Log);
        // Runs after the defaults and in the same batch, so a test can add controllers or services
        // such as analytics beside them.
        _register?.Invoke(batch);
    }
}

/// <summary>
/// Main-thread work queued until the test drains it on its own thread.
/// </summary>
public sealed class MainThread : IMainThreadDispatcher
{
    readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
    /// <summary>
    /// Captured when the host is built; any other thread, such as one running a background timer,
    /// reports false.
    /// </summary>
    readonly int _threadId = Environment.CurrentManagedThreadId;

    public bool IsMainThread => Environment.CurrentManagedThreadId == _threadId;

    /// <summary>
    /// Only queues the action; nothing runs until Drain, so the test decides when main-thread work
    /// happens.
    /// </summary>
    public void BeginInvoke(Action action) => _queue.Enqueue(action);

    /// <summary>
    /// Keeps dequeuing until the queue is empty, so actions queued by running actions run in the
    /// same call and are counted too. An action that throws stops the drain, and its exception
    /// reaches the caller.
    /// </summary>
    public int Drain()
    {
        var count = 0;
        while (_queue.TryDequeue(out var action))
        {
            action();
            count++;
        }
        return count;
    }

    /// <summary>
    /// Drains the queue, waiting for work from other threads, until done says so.
    /// </summary>
    public void RunUntil(Func<bool> done)
    {
        // The ten-second limit is checked only after a drain that ran nothing, so a queue that
        // keeps getting work never times out.
        var end = DateTime.UtcNow.AddSeconds(10);
        // done is checked before each drain, so if it already holds, nothing is drained.
        while (!done())
        {
            if (Drain() == 0)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException();
                // Sleeps a millisecond between empty drains while waiting for work queued by other
                // threads.
                Thread.Sleep(1);
            }
        }
    }
}

public sealed class Timers(MainThread main) : ITimerFactory
{
    /// <summary>
    /// Wraps the callback so each tick is queued on the host's MainThread and runs only when a test
    /// drains it.
    /// </summary>
    public ITimer CreateAndStartMainTimer(Action<ITimer> callback, object state, int dueTime, int period)
        => new HostTimer(timer => main.BeginInvoke(() => callback(timer)), state, dueTime, period);

    /// <summary>
    /// Background callbacks run directly on the threads System.Threading.Timer uses.
    /// </summary>
    public ITimer CreateAndStartBackgroundTimer(Action<ITimer> callback, object state, int dueTime, int period)
        => new HostTimer(callback, state, dueTime, period);

    sealed class HostTimer : ITimer
    {
        readonly System.Threading.Timer _timer;

        public HostTimer(Action<ITimer> callback, object state, int dueTime, int period)
        {
            // State and Period are set before the timer is created, so even the first tick sees
            // them.
            State = state;
            Period = period;
            _timer = new System.Threading.Timer(_ => callback(this), null, dueTime, period);
        }

        public int Period { get; }
        public object State { get; }
        /// <summary>
        /// Stops further ticks; main-thread ticks already queued still run on the next drain.
        /// </summary>
        public void Dispose() => _timer.Dispose();
    }
}

public sealed class Settings : IAppKeyValueStore
{
    readonly Dictionary<string, string> _values = new Dictionary<string, string>();

    public string this[string key]
    {
        get => _values.GetValueOrDefault(key);
        set
        {
            // Setting null deletes the key, and reading a missing key gives null, so null and
            // absent look the same to a reader.
            if (value == null)
                _values.Remove(key);
            else
                _values[key] = value;
            // Raised on every set, also when the value is unchanged or a missing key is removed.
            ValueChanged?.Invoke(key);
        }
    }

    public event Action<string> ValueChanged;
}

public sealed class AppInfo : IApplicationInfo
{
    public string PackageName => "com.example.app";
    public string InstallId => "install-1";
    public string Name => "Example";
    public string DisplayName => "Example App";
    public Version Version => new Version(1, 2, 345);
}

public sealed class DeviceInfo : IDeviceInfo
{
    public string OSName => "TestOS";
    /// <summary>
    /// Settable so a test can vary the OS version; the other values are fixed.
    /// </summary>
    public Version OSVersion { get; set; } = new Version(10, 3, 1);
    public string Model => "Model-1";
    public string Manufacturer => "Maker";
    public UserInterfaceIdiom UserInterfaceIdiom => UserInterfaceIdiom.Phone;
}

public sealed class Network : INetworkService
{
    /// <summary>
    /// Public fields that tests change between calls; a non-null Fault takes precedence over
    /// Status.
    /// </summary>
    public NetworkStatus Status = NetworkStatus.WiFi;
    public Exception Fault;
    /// <summary>
    /// With Fault set, the status query fails with that exception, while LastKnownNetworkStatus
    /// still returns Status.
    /// </summary>
    public Task<NetworkStatus> GetNetworkStatus() => Fault == null ? Task.FromResult(Status) : Task.FromException<NetworkStatus>(Fault);
    public NetworkStatus LastKnownNetworkStatus => Status;
    /// <summary>
    /// Added handlers are discarded, so status changes are never announced.
    /// </summary>
    public event Action NetworkStatusChanged { add { } remove { } }
}

public sealed class Locations(Location location) : ILocationService
{
    public LocationServiceState State => LocationServiceState.Available;
    public Location Location => location;
    /// <summary>
    /// Returns the current local time on each read, so the location always looks just updated.
    /// </summary>
    public DateTime LastLocationUpdateTime => DateTime.Now;
    public Task<Location> TryGetLocation(int timeout) => Task.FromResult(location);
    /// <summary>
    /// Listeners are not supported; a caller gets NotSupportedException.
    /// </summary>
    public ILocationListener CreateListener() => throw new NotSupportedException();
    public event Action LocationChanged { add { } remove { } }
    public event Action StateChanged { add { } remove { } }
}

public sealed class LogRecorder : ILogService
{
    public readonly List<string> Lines = new List<string>();
    public void Message(string message) => Lines.Add(message);
    /// <summary>
    /// Typed messages are recorded as type, then text: for example, Warn("x") adds "Warn: x", while
    /// the untyped overload adds the text alone.
    /// </summary>
    public void Message(string message, LogMessageType messageType) => Lines.Add($"{messageType}: {message}");
    public void Debug(string message) => Message(message, LogMessageType.Debug);
    public void Info(string message) => Message(message, LogMessageType.Info);
    public void Warn(string message) => Message(message, LogMessageType.Warn);
    public void Error(string message) => Message(message, LogMessageType.Error);
    public void Assert(string message) => Message(message, LogMessageType.Assert);
}

public sealed class LanguageService : ILanguageService
{
    public readonly Dictionary<string, string> Translations = new Dictionary<string, string>();
    bool _translationEnabled = true;
    CultureInfo _culture = CultureInfo.InvariantCulture;

    /// <summary>
    /// Returns the mapped text, or the input unchanged when it has no entry or is null.
    /// </summary>
    public string Translate(string value) => value != null && Translations.TryGetValue(value, out var text) ? text : value;

    public bool TranslationEnabled
    {
        get => _translationEnabled;
        // Both setters raise their event on every set, even when the value is unchanged.
        set { _translationEnabled = value; TranslationEnabledChanged?.Invoke(value); }
    }

    public CultureInfo CurrentCulture
    {
        get => _culture;
        set { _culture = value; CurrentCultureChanged?.Invoke(value); }
    }

    public event Action<CultureInfo> CurrentCultureChanged;
    public event Action<bool> TranslationEnabledChanged;
}

public sealed class AnalyticsRecorder : IAnalyticsService
{
    public readonly List<string> Events = new List<string>();
    /// <summary>
    /// Each call appends a short line built from the runtime type name: for example, opening a
    /// PageVM adds "open PageVM", which PageTests compares against.
    /// </summary>
    public void LogFrameExecute(object frame, string type) => Events.Add($"execute {frame.GetType().Name} {type}");
    public void LogPageOpen(object pageVM) => Events.Add($"open {pageVM.GetType().Name}");
    public void LogPageClose(object pageVM) => Events.Add($"close {pageVM.GetType().Name}");
    public void LogEditorActionRequest(object frame, EditorRequestType request) => Events.Add($"editor {request}");
    public void LogDialogResult<T>(T result, object pageVM, string message, string title = null) => Events.Add($"dialog {result}");
    public void LogListFrameDataSourceChanged(object frame, System.Collections.IEnumerable dataSource) => Events.Add("list source");
    public void LogHttpRequest(HttpAnalyticsEventType eventType, int requestId, string methodType, Uri uri, string content = null, bool? isSuccessful = null, Exception ex = null) => Events.Add($"http {eventType}");
    public void LogCustomEvent(string title, Dictionary<string, object> dataDictionary = null) => Events.Add($"custom {title}");
}

public sealed class ControllerFilter(Func<Type, bool> skip) : IControllerFilter
{
    /// <summary>
    /// Only the controller type decides; view and frame types are ignored.
    /// </summary>
    public bool Skip(Type controllerType, Type viewType, Type frameType) => skip(controllerType);
}

/// <summary>
/// A plain view object for frames to bind to.
/// </summary>
public class View
{
}
