/*
 * Exercises the static service facades (App, Device, Log, Analytics, Language) against a fresh
 * host that each test starts with Host.Start, optionally swapping or adding registrations through
 * the batch callback. Each later Host.Start replaces the registrations, so one test can compare
 * behaviour with and without a service. Assertions depend on the host's preset identity, device
 * model and OS version, and on its recording log and network objects.
 */
using System.Globalization;
using SolmeTix.Services;
using Xunit;

namespace SolmeTix.Tests;

public class ServiceTests
{
    [Fact]
    public void Settings_store_typed_values_and_app_identity_comes_from_the_host()
    {
        // Restarts the host so settings written by other tests don't leak into these reads.
        Host.Start();

        App.Settings.SetValue("count", 5);
        App.Settings.SetValue("flag", true);
        Assert.Equal(5, App.Settings.GetInt("count", 0));
        Assert.True(App.Settings.GetBoolean("flag", false));
        Assert.True(App.Settings.TryGetInt("count", out var count) && count == 5);

        // Writing a value equal to the given default (0, 0) removes the entry rather than storing
        // it, so the indexer then yields null.
        App.Settings.SetValue("count", 0, 0);
        Assert.Null(App.Settings["count"]);
        App.Settings["count"] = "five";
        // A stored string that isn't a number gives null from GetInt without a default, and the
        // supplied default when there is one.
        Assert.Null(App.Settings.GetInt("count"));
        Assert.Equal(7, App.Settings.GetInt("count", 7));

        Assert.Equal("Example", App.Name);
        // The build number is the third part of the version, 345 here.
        Assert.Equal(new Version(1, 2, 345), App.Version);
        Assert.Equal(345, App.BuildNumber);
    }

    [Fact]
    public void Device_info_checks_the_os_version_part_by_part()
    {
        var host = Host.Start();

        // The preset OS version is 10.3.1. The check passes when the version is at least the given
        // parts, compared left to right, so 10.2.9 and 9 pass while 10.3.2 and 11 fail.
        Assert.True(Device.Info.CheckOsVersion(10, 3, 1));
        Assert.True(Device.Info.CheckOsVersion(10, 2, 9));
        Assert.True(Device.Info.CheckOsVersion(9));
        Assert.False(Device.Info.CheckOsVersion(10, 3, 2));
        Assert.False(Device.Info.CheckOsVersion(11));
        // With no parts to compare, the check returns false.
        Assert.False(Device.Info.CheckOsVersion());
        // The device info object is mutable on the host, so a four-part version can be checked
        // down to its last part.
        host.DeviceInfo.OSVersion = new Version(10, 3, 1, 7);
        Assert.True(Device.Info.CheckOsVersion(10, 3, 1, 7));
        Assert.False(Device.Info.CheckOsVersion(10, 3, 1, 8));

        Assert.Equal("Model-1", Device.Info.Model);
        Assert.Equal("10.3.1.7", Device.Info.SystemVersion);
        Assert.Same(host.Network, Device.Services.NetworkService());
    }

    [Fact]
    public void Location_math_and_the_default_location_service()
    {
        Host.Start();

        var moscow = new Location(55.75, 37.62);
        var spb = new Location(59.94, 30.31);
        // The haversine-style distance is about 634 km, so the assertion allows a 10 km range.
        Assert.InRange(moscow.DistanceTo(spb), 630_000, 640_000);
        // Any distance involving Location.Unknown is NaN rather than a number.
        Assert.True(double.IsNaN(moscow.DistanceTo(Location.Unknown)));

        // Unknown points are skipped. TopLeft takes the largest latitude with the smallest
        // longitude (59.94, 30.31) and BottomRight the opposite corner.
        var rect = new[] { moscow, Location.Unknown, spb }.ToLocationRect();
        Assert.Equal(new Location(59.94, 30.31), rect.TopLeft);
        Assert.Equal(new Location(55.75, 37.62), rect.BottomRight);
        // The centre is the midpoint of each range: (55.75 + 59.94) / 2 = 57.845 and (37.62 +
        // 30.31) / 2 = 33.965.
        Assert.Equal(57.845, rect.Center.Latitude, 9);
        Assert.Equal(33.965, rect.Center.Longitude, 9);
        // About 111.19 km make one degree of latitude, checked to two decimals.
        Assert.Equal(1.0, LocationHelper.KilometresToLatitudeDegrees(111.19), 2);

        var service = Device.Services.LocationService();
        Assert.Equal(LocationServiceState.NotAvailable, service.State);
        // With no location source the default service reports NotAvailable and resolves to an
        // undefined location instead of failing.
        Assert.True(service.TryGetLocation(1000).Result.Undefined);

        var located = new Locations(moscow);
        // Replacing the registration in a new host makes the facade return the supplied service's
        // location.
        Host.Start(batch => batch.Replace<ILocationService>(() => located));
        Assert.Equal(moscow, Device.Services.LocationService().TryGetLocation(1000).Result);
    }

    [Fact]
    public void Log_reaches_the_registered_log_service_with_the_message_type()
    {
        var host = Host.Start();

        Log.Warn("low disk");
        Log.Message("failed", LogMessageType.Error);
        Log.Message("plain");

        // Typed messages are prefixed with their type name, while Message without a type is
        // recorded as given.
        Assert.Equal(new[] { "Warn: low disk", "Error: failed", "plain" }, host.Log.Lines);
    }

    [Fact]
    public void The_library_log_services_serve_as_the_log()
    {
        Host.Start(batch => batch.Replace<ILogService>(() => new ConsoleLogService()));
        var output = new StringWriter();
        var console = Console.Out;
        // Console output is redirected to capture what the console log service writes and restored
        // in finally so later tests still print.
        Console.SetOut(output);
        try
        {
            Log.Info("to the console");
        }
        finally
        {
            Console.SetOut(console);
        }
        // The console service writes the plain text with a newline and no type prefix.
        Assert.Equal("to the console" + Environment.NewLine, output.ToString());

        // These two services have no observable output here; the calls only have to complete
        // without throwing.
        Host.Start(batch => batch.Replace<ILogService>(() => new SolmeTix.Fakes.FakeLogService()));
        Log.Error("dropped");
        Host.Start(batch => batch.Replace<ILogService>(() => new DebugLogService()));
        Log.Assert("to debug");
    }

    [Fact]
    public void Analytics_reaches_a_registered_service_and_is_silent_without_one()
    {
        Host.Start();
        // With no analytics service registered, both the custom event and the frame command are
        // silently ignored.
        Analytics.LogCustomEvent("nobody listens");
        ((ICommandFrame)new ButtonFrame()).Execute();

        var analytics = new AnalyticsRecorder();
        Host.Start(batch => batch.RegisterInstance<IAnalyticsService>(analytics));
        Analytics.LogCustomEvent("started");
        ((IButtonFrame)new ButtonFrame()).LongClick();

        // A long click records an execute event naming the frame type with a long marker.
        Assert.Equal(new[] { "custom started", "execute ButtonFrame long" }, analytics.Events);
    }

    [Fact]
    public void Translation_goes_through_the_language_service_and_refreshes_bound_frames()
    {
        var language = new LanguageService();
        language.Translations["hello"] = "privet";
        language.Translations["name"] = "imya";
        Host.Start(batch => batch.RegisterInstance<ILanguageService>(language));
        var text = new TextFrame { Text = "hello" };
        var editor = new TextEditorFrame { Hint = "name" };
        var button = new ButtonFrame { Text = "hello" };
        var amount = new ValueEditorFrame<int>(int.Parse) { Hint = "name" };
        // Binding each frame to a view is what subscribes it to culture changes, so only bound
        // frames refresh below.
        var manager = Container.GetInstance<IBindingManager>();
        manager.Bind(new View(), text);
        manager.Bind(new View(), editor);
        manager.Bind(new View(), button);
        manager.Bind(new View(), amount);
        Assert.Equal("privet", text.DisplayText);
        Assert.Equal("imya", editor.DisplayHint);

        language.Translations["hello"] = "bonjour";
        language.Translations["name"] = "nom";
        // Changing the culture retranslates every bound frame with the current dictionary, so the
        // new entries appear without rebinding.
        Language.CurrentCulture = CultureInfo.GetCultureInfo("fr-FR");
        Assert.Equal("bonjour", text.DisplayText);
        Assert.Equal("nom", editor.DisplayHint);
        Assert.Equal("bonjour", button.DisplayText);
        Assert.Equal("fr-FR", Language.CurrentCulture.Name);
        Assert.Equal("nom", amount.DisplayHint);
        // Turning translation off on one frame shows its raw hint while others keep translating.
        amount.TranslationEnabled = false;
        Assert.Equal("name", amount.DisplayHint);

        Language.TranslationEnabled = false;
        Assert.False(Language.TranslationEnabled);
        // The global switch stops translation for new frames even though a language service is
        // registered.
        Assert.Equal("hello", new TextFrame { Text = "hello" }.DisplayText);
    }

    [Fact]
    public void Without_a_language_service_text_passes_unchanged()
    {
        Host.Start();
        var culture = CultureInfo.CurrentUICulture;

        // Translation is reported as disabled whenever no language service is registered.
        Assert.False(Language.TranslationEnabled);
        Assert.Equal("hello", "hello".Translate());
        Assert.Equal("hello", new TextFrame { Text = "hello" }.DisplayText);
        Language.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        Assert.Equal("de-DE", Language.CurrentCulture.Name);
        // The UI culture read at the start is put back so later tests see the usual culture.
        Language.CurrentCulture = culture;
    }
}
