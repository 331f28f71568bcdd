/*
 * Checks general helpers: culture-tolerant string parsing, dictionary and sequence extensions,
 * type matching against open generic definitions, value equality, and change notification on a
 * property wrapper. Each test builds its own data, and the one that changes the current culture
 * restores it in finally.
 */
using System.ComponentModel;
using System.Globalization;
using Xunit;

namespace SolmeTix.Tests;

public class UtilityTests
{
    [Fact]
    public void String_helpers_parse_with_either_decimal_separator()
    {
        var culture = CultureInfo.CurrentCulture;
        // Parsing is run under the invariant culture so results don't depend on the machine's
        // settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("a-1", "{0}-{1}".FormatWith("a", 1));
            // A comma is accepted as the decimal separator even though the invariant culture uses
            // a dot.
            Assert.Equal(1.5m, "1,5".ParseToDecimalOrDefault());
            Assert.Equal(2.5, "2.5".ParseToDoubleOrDefault());
            Assert.Null("x".ParseToIntOrNull());
            Assert.Equal(0, "x".ParseToIntOrDefault());
            Assert.Equal(42L, "42".ParseToLongOrDefault());
            Assert.Null("never".ParseToDateOrNull());
            Assert.True("  ".IsNullOrWhiteSpace());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Dictionary_and_enumerable_helpers()
    {
        var map = new Dictionary<string, int>();
        Assert.Equal(3, map.GetOrAdd("a", key => 3));
        // The factory runs only for a missing key, so the second call keeps 3 rather than using 4.
        Assert.Equal(3, map.GetOrAdd("a", key => 4));
        Assert.Equal(0, map.GetOrDefault("b"));
        // A missing key yields default(int) without a factory and the factory's value with one.
        Assert.Equal(7, map.GetOrDefault("b", key => 7));
        Assert.True(map.TryRemove("a"));
        Assert.False(map.TryRemove("a"));

        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { 1, 2 }.PrependItem(0).AppendItem(3));
        Assert.True(((int[])null).IsNullOrEmpty());
        IList<int> list = new List<int> { 1, 2, 2, 3 };
        // This RemoveAll works on IList, dropping every matching item rather than only the first.
        list.RemoveAll(x => x == 2);
        Assert.Equal(new[] { 1, 3 }, list);
        var seen = new List<int>();
        new[] { 1, 2 }.ForEach(seen.Add);
        Assert.Equal(new[] { 1, 2 }, seen);
    }

    [Fact]
    public void Type_helpers_match_open_generics()
    {
        // Is matches both open generic definitions and closed types that the type implements.
        Assert.True(typeof(List<int>).Is(typeof(IList<>)));
        Assert.True(typeof(List<int>).Is(typeof(IEnumerable<int>)));
        Assert.False(typeof(List<int>).Is(typeof(IDictionary<,>)));
        // The first generic argument of the implemented IDictionary<,> is returned, string here.
        Assert.Equal(typeof(string), typeof(Dictionary<string, int>).GetGenericArgument(typeof(IDictionary<,>)));
        Assert.Equal(new[] { typeof(object), typeof(TextFrame) }, typeof(Controller).GetGenericArguments(typeof(IBindingController<,>)));
        // Passing a closed type instead of an open definition throws ArgumentException.
        Assert.Throws<ArgumentException>(() => typeof(List<int>).GetGenericArguments(typeof(IList<int>)));
    }

    /// <summary>
    /// A minimal controller gives the type test a class whose base closes
    /// IBindingController&lt;,&gt; with object and TextFrame. Bind stays empty because only its
    /// generic shape is inspected.
    /// </summary>
    class Controller : FrameController<TextFrame>
    {
        protected override void Bind() { }
    }

    [Fact]
    public void Value_equator_property_and_notification_base()
    {
        // Two nulls compare equal and a null against a value does not.
        Assert.True(ValueEquator<string>.IsEquals(null, null));
        Assert.False(ValueEquator<string>.IsEquals("a", null));
        Assert.True(ValueEquator<int?>.IsEquals(1, 1));
        Assert.True(ValueEquator<Location>.IsEquals(new Location(1, 2), new Location(1, 2)));

        var property = new Property<int>();
        var changes = new List<string>();
        ((INotifyPropertyChanged)property).PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
        property.Value = 1;
        // Assigning an equal value raises no notification, so only the first set is recorded.
        property.Value = 1;
        Assert.Equal(new[] { "Value" }, changes);
    }
}
