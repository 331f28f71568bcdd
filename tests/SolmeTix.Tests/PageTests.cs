/*
 * Tests page view models and the controllers the binding manager attaches to them. Each test
 * starts a host, often with a callback that registers one prebuilt controller so the test can
 * reach its fields. It then binds a View to a page through IBindingManager. The loader and process
 * controllers are fed scripted results: a queue of answers, a cache field or a pending
 * TaskCompletionSource. The tests check which panels and indicators the page shows after each
 * step, finishing work posted to the main thread with host.Main.Drain or RunUntil.
 */
using SolmeTix.Presentation;
using SolmeTix.Presentation.Controllers;
using Xunit;

namespace SolmeTix.Tests;

public class PageTests
{
    [Fact]
    public void Page_keeps_its_data_and_calls_its_subscribers()
    {
        Host.Start();
        var page = new PageVM();
        var seen = new List<string>();
        page.Subscribe<int>("count", value => seen.Add("count " + value));
        page.SubscribeOnAnyData(key => seen.Add("any " + key));

        page.Add("count", 1);
        page.Set("count", 2);
        page.Set("name", "Ann");
        page.NotifyParamsChanged("count");
        page.ReplaceData(new Dictionary<string, object> { ["count"] = 3 });
        page.NotifyAllSubscribers();

        // In order: Add count 1 gives "count 1" and "any count"; Set count 2 gives the same pair
        // with 2; Set name gives only "any name"; NotifyParamsChanged repeats count 2. ReplaceData
        // calls count 3 and "any count" and drops name without a call. NotifyAllSubscribers
        // repeats count 3.
        Assert.Equal(new[] { "count 1", "any count", "count 2", "any count", "any name", "count 2", "any count", "count 3", "any count", "count 3", "any count" }, seen);
        Assert.Equal(3, page.Get<int>("count"));
        Assert.Equal(3, page.GetAbstract("count"));
        Assert.Equal(new[] { "count" }, page.Data.Keys);
        Assert.False(page.HasKey("name"));
    }

    [Fact]
    public void Page_data_refuses_a_key_twice_and_a_missing_key()
    {
        Host.Start();
        var page = new PageVM();
        page.Add("count", 1);

        // Add refuses a key that already exists, while Set below adds a missing one.
        Assert.Throws<ArgumentException>(() => page.Add("count", 2));
        page.Remove("count");
        Assert.Throws<KeyNotFoundException>(() => page.Get<int>("count"));
        page.Set("count", 1);
        page.Clear();
        Assert.Empty(page.Data);
    }

    class Profile : NotifyPropertyChangedBase
    {
        string _name;
        public string Name
        {
            get => _name;
            // FirePropertyChanged on each set is what lets the link carry a change from Profile to
            // the page.
            set { _name = value; FirePropertyChanged(nameof(Name)); }
        }
    }

    class ProfileController : DataController<PageVM>
    {
        public readonly Profile Profile = new Profile();
        /// <summary>
        /// Ties Profile.Name to the page key "name" in both directions, as the asserts below check.
        /// </summary>
        protected override void Bind() => Link(() => Profile.Name, "name");
    }

    [Fact]
    public void Data_controller_links_page_keys_and_loads_them()
    {
        var controller = new ProfileController();
        var analytics = new AnalyticsRecorder();
        Host.Start(batch =>
        {
            // Returns this same instance, so the test can inspect the controller the binding uses.
            batch.RegisterController(() => controller);
            batch.RegisterInstance<IAnalyticsService>(analytics);
        });
        var page = new PageVM { Active = true };
        var view = new View();
        var manager = Container.GetInstance<IBindingManager>();
        manager.Bind(view, page);

        page.Set("name", "Ann");
        Assert.Equal("Ann", controller.Profile.Name);
        controller.Profile.Name = "Bob";
        Assert.Equal("Bob", page.Get<string>("name"));

        // A loaded value is stored on the page under its key.
        Assert.Equal(42, controller.Load("age", token => Task.FromResult(42)).Result);
        Assert.Equal(42, page.Get<int>("age"));
        var failed = controller.Load<int>("broken", token => Task.FromException<int>(new InvalidOperationException()));
        Assert.ThrowsAny<Exception>(() => failed.Result);
        // A failed load leaves no key behind.
        Assert.False(page.HasKey("broken"));

        controller.ExclusiveLoading = false;
        var both = new CountdownEvent(2);
        // Each load signals, then waits up to 5 s for the other, so both return true only if the
        // two loads ran at the same time.
        Func<CancellationToken, Task<bool>> meetTheOther = token => { both.Signal(); return Task.FromResult(both.Wait(5000)); };
        var first = controller.Load("first", meetTheOther);
        Assert.True(controller.Load("second", meetTheOther).Result && first.Result);

        manager.Unbind(view);
        // Binding and unbinding each log one analytics event for the page type.
        Assert.Equal(new[] { "open PageVM", "close PageVM" }, analytics.Events);
    }

    class Weather : DataPageVM<string>
    {
    }

    // [Ignore]: the assembly scan of CompositionTests can't build controllers that take arguments.
    [Ignore]
    class WeatherLoader(params Func<Task<string>>[] answers) : DataPageLoadController<Weather, string>(cacheable: true)
    {
        /// <summary>
        /// Each download takes the next scripted answer in order; Queue.Dequeue throws once the
        /// answers run out.
        /// </summary>
        readonly Queue<Func<Task<string>>> _answers = new Queue<Func<Task<string>>>(answers);
        public string Cached;
        protected override Task<string> DownloadData() => _answers.Dequeue()();
        protected override Task<string> GetDataFromCache() => Task.FromResult(Cached);
        /// <summary>
        /// Cached is both what GetDataFromCache returns and where the data passed to UpdateCache
        /// lands.
        /// </summary>
        protected override void UpdateCache(string data) => Cached = data;
    }

    static Weather BindWeather(WeatherLoader loader, out Host host)
    {
        // The loader is built by the test and registered as it is.
        host = Host.Start(batch => batch.RegisterController(() => loader));
        var page = new Weather();
        Container.GetInstance<IBindingManager>().Bind(new View(), page);
        return page;
    }

    [Fact]
    public void Data_page_loads_shows_a_failure_retries_and_refreshes()
    {
        var loader = new WeatherLoader(
            () => Task.FromException<string>(new Exception("server down")),
            () => Task.FromResult("sunny"),
            () => Task.FromResult("rainy"));
        var page = BindWeather(loader, out var host);

        // The first answer failed, so the bind ends with the error panel showing its message and
        // no loading indicator.
        Assert.True(page.DataLoadErrorPanel.IsVisible());
        Assert.Equal("server down", page.DataLoadErrorPanel.ErrorMessage.Text);
        Assert.False(page.DataLoadingIndicator.Exists);

        ((ICommandFrame)page.DataLoadErrorPanel.RetryCommand).Execute();
        // The retry takes the second answer.
        Assert.Equal("sunny", page.Data.Value);
        Assert.False(page.DataLoadErrorPanel.IsVisible());

        var refreshed = new List<RefreshResultEnum>();
        var refreshable = page.As<RefreshableFrame>();
        refreshable.OnRefreshed += refreshed.Add;
        // The refresh takes the third answer; the Completed result arrives only after a drain.
        refreshable.StartRefresh();
        Assert.Equal("rainy", page.Data.Value);
        host.Main.Drain();
        Assert.Equal(new[] { RefreshResultEnum.Completed }, refreshed);
        Assert.False(page.DataLoadingIndicator.Exists);
    }

    [Fact]
    public void A_task_ends_the_pull_to_refresh_of_its_page()
    {
        var host = Host.Start();
        var page = new Weather();
        var refreshable = page.As<RefreshableFrame>();
        var refreshed = new List<RefreshResultEnum>();
        refreshable.OnRefreshed += refreshed.Add;

        refreshable.StartRefresh();
        // An already finished task with succeded false ends the refresh as Failed, delivered
        // through the main-thread queue, with no controller bound.
        Task.FromResult(1).EndRefresh(page, succeded: false);
        host.Main.RunUntil(() => refreshed.Count == 1);
        Assert.Equal(RefreshResultEnum.Failed, refreshed[0]);
    }

    [Fact]
    public void Data_page_shows_cached_data_and_reports_a_lost_network()
    {
        var loader = new WeatherLoader(() => Task.FromResult("fresh")) { Cached = "cached" };
        var shown = new List<string>();
        var host = Host.Start(batch => batch.RegisterController(() => loader));
        // Disconnected before binding, so the page shows the cached value and a connection error
        // instead of a download.
        host.Network.Status = NetworkStatus.Disconnected;
        var page = new Weather();
        page.Data.PropertyChanged += (sender, e) => shown.Add(page.Data.Value);

        Container.GetInstance<IBindingManager>().Bind(new View(), page);

        Assert.Equal(new[] { "cached" }, shown);
        Assert.True(page.DataLoadErrorPanel.IsVisible());
        Assert.Equal("Не удалось установить соединение с сервером", page.DataLoadErrorPanel.ErrorMessage.Text);

        // Now the network query itself fails, and the panel shows its exception message.
        host.Network.Fault = new Exception("no network service");
        ((ICommandFrame)page.DataLoadErrorPanel.RetryCommand).Execute();
        Assert.Equal("no network service", page.DataLoadErrorPanel.ErrorMessage.Text);
        Assert.False(page.DataLoadingIndicator.Exists);

        host.Network.Fault = null;
        host.Network.Status = NetworkStatus.WiFi;
        ((ICommandFrame)page.DataLoadErrorPanel.RetryCommand).Execute();
        Assert.Equal(new[] { "cached", "fresh" }, shown);
        // The cache update arrives later through the main thread, so the test drains until Cached
        // holds "fresh".
        host.Main.RunUntil(() => loader.Cached == "fresh");
    }

    class Save : ComplexPageVM<string>
    {
    }

    [Ignore]
    class SaveController(Func<Task> process) : ProcessBindingController<View, Save>
    {
        public int ErrorsHidden;
        /// <summary>
        /// Starts the process as soon as the page is bound.
        /// </summary>
        protected override void Bind() => StartProcess();
        protected override Task Process() => process();
        protected override void OnHideError() => ErrorsHidden++;
    }

    [Fact]
    public void Process_page_shows_its_indicator_and_a_failure_in_its_error_panel()
    {
        // Stays pending until the test fails it, so the indicator shows in between.
        var running = new TaskCompletionSource();
        var controller = new SaveController(() => running.Task);
        var host = Host.Start(batch => batch.RegisterController(() => controller));
        var page = new Save();

        Container.GetInstance<IBindingManager>().Bind(new View(), page);
        Assert.True(page.ProcessIndicator.IsVisible());
        running.SetException(new Exception("not saved"));
        // The failure reaches the page through the main-thread queue.
        host.Main.RunUntil(() => page.ProcessErrorPanel.IsVisible());

        Assert.False(page.ProcessIndicator.IsVisible());
        Assert.Equal("not saved", page.ProcessErrorPanel.ErrorMessage.Text);
        page.ProcessErrorPanel.Hide();
        // Hiding the panel calls OnHideError exactly once.
        Assert.Equal(1, controller.ErrorsHidden);
    }
}
