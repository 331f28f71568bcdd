/*
 * Tests for the frame types: state kept per rule, extensions, cleanup, translated display text,
 * commands with analytics, editors, date separators, selectors, progress and value frames, list
 * filtering, grouping and selection, list helpers, and map, web and image frames. Most tests start
 * a host first. The Changes helper collects the PropertyChanged names of the given frames into one
 * list, in the order they were raised.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xunit;

namespace SolmeTix.Tests;

public class FrameTests
{
    static List<string> Changes(params INotifyPropertyChanged[] frames)
    {
        var changes = new List<string>();
        foreach (var frame in frames)
            frame.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
        return changes;
    }

    interface IBadge { string Text { get; } }
    class Badge(string text) : IBadge { public string Text { get; } = text; }

    [Fact]
    public void Frame_keeps_state_per_rule_extensions_and_cleanup_actions()
    {
        Host.Start();
        var frame = new TextFrame();
        var changes = Changes(frame);

        // Trace: Hide("loading") hides; ShowAndEnable("rights") changes nothing while "loading"
        // still hides; ShowAndEnable("loading") shows again; SetEnabled(false, "rights") disables.
        // Three of these changed the state, hence three State events.
        frame.Hide("loading");
        frame.ShowAndEnable("rights");
        Assert.Equal(FrameState.Invisible, frame.State);
        frame.ShowAndEnable("loading");
        Assert.True(frame.IsVisible());
        frame.SetEnabled(false, "rights");
        Assert.Equal(FrameState.VisibleDisabled, frame.State);
        Assert.False(frame.IsEnabled());
        frame.Selected = true;
        Assert.Equal(new[] { "State", "State", "State", "Selected" }, changes);

        // Extensions are keyed by the type argument, so one stored as IBadge is not found as
        // Badge; Inject replaces it, and RemoveExtention removes it.
        frame.ExtendBy<IBadge>(new Badge("new"));
        Assert.Equal("new", frame.As<IBadge>().Text);
        Assert.Null(frame.As<Badge>());
        frame.Inject(new FrameExtention<IBadge>(new Badge("injected")));
        Assert.Equal("injected", frame.As<IBadge>().Text);
        frame.RemoveExtention<IBadge>();
        Assert.False(frame.Is<IBadge>());

        var cleaned = 0;
        frame.RunWhenCleanup(() => cleaned++);
        // A part added by WithPart is still there after Cleanup, whereas ClearExtentions removes
        // it.
        frame.WithPart<TextFrame, IBadge>(new Badge("kept"));
        ((IFrame)frame).Cleanup();
        ((IFrame)frame).Cleanup();
        // The second Cleanup does not rerun the cleanup action.
        Assert.Equal(1, cleaned);
        Assert.True(frame.Is<IBadge>());
        frame.ClearExtentions();
        Assert.False(frame.Is<IBadge>());
    }

    [Fact]
    public void Frame_extensions_report_their_changes_and_cleanup_drops_them()
    {
        Host.Start();
        var frame = new ButtonFrame();
        var changed = 0;
        frame.ExtentionsChanged += () => changed++;

        frame.ExtendBy("part");
        frame.RemoveExtention<int>();
        ((IFrame)frame).Cleanup();

        // Across the three calls exactly two ExtentionsChanged events are expected, and the string
        // extension is gone after Cleanup.
        Assert.Equal(2, changed);
        Assert.Null(frame.As<string>());
    }

    [Fact]
    public void Inversed_state_shows_the_frame_where_its_rules_hide_it()
    {
        Host.Start();
        // With the inversed state, a frame that is normally visible reports hidden, and one hidden
        // by a rule reports visible; turning the flag off restores normal visibility.
        var placeholder = new TextFrame { UseInversedState = true };
        Assert.False(placeholder.IsVisible());

        placeholder.Hide("empty");
        Assert.True(placeholder.IsVisible());
        placeholder.UseInversedState = false;
        Assert.False(placeholder.IsVisible());
    }

    [Fact]
    public void Text_and_command_frames_show_their_text_and_run_their_actions()
    {
        var language = new LanguageService();
        language.Translations["ok"] = "OK!";
        var analytics = new AnalyticsRecorder();
        Host.Start(batch =>
        {
            batch.RegisterInstance<ILanguageService>(language);
            batch.RegisterInstance<IAnalyticsService>(analytics);
        });

        // With translation enabled, DisplayText is looked up through the registered language
        // service; disabling it returns the raw text.
        Assert.Equal("OK!", new TextFrame { Text = "ok" }.DisplayText);
        Assert.Equal("ok", new TextFrame { Text = "ok", TranslationEnabled = false }.DisplayText);
        Assert.Equal("<b>ok</b>", new HtmlFormatedTextFrame { Text = "<b>ok</b>" }.DisplayText);

        ICheckBoxFrame checkBox = new CheckBoxFrame { Text = "ok" };
        // Checked accepts null and keeps it.
        checkBox.Checked = null;
        Assert.Null(checkBox.Checked);
        ICheckBoxFrame toggle = new ToggleButtonFrame { Text = "ok" };
        toggle.Checked = true;
        // Checking the toggle also sets the frame's Selected.
        Assert.True(((IFrame)toggle).Selected);
        Assert.Equal("OK!", toggle.DisplayText);

        var clicks = new List<string>();
        // Each Execute and LongClick records an analytics event, "long" for the long click; the
        // third Execute, with a null action, is still recorded but calls nothing.
        var button = new TileFrame { Text = "ok", Count = 3, Execute = () => clicks.Add("click"), LongClick = () => clicks.Add("long") };
        ((ICommandFrame)button).Execute();
        ((IButtonFrame)button).LongClick();
        button.Execute = null;
        ((ICommandFrame)button).Execute();
        Assert.Equal(new[] { "click", "long" }, clicks);
        Assert.Equal("OK!", button.DisplayText);
        Assert.Equal(new[] { "execute TileFrame ", "execute TileFrame long", "execute TileFrame " }, analytics.Events);
    }

    [Fact]
    public void Editors_clip_parse_and_request_actions()
    {
        var analytics = new AnalyticsRecorder();
        Host.Start(batch => batch.RegisterInstance<IAnalyticsService>(analytics));

        // MaxLength cuts the 7 characters down to 5; GetDisplayText changes only DisplayText, and
        // RequestEditorAction both raises ActionRequested and records "editor Send".
        var text = new TextEditorFrame { MaxLength = 5, Text = "abcdefg" };
        Assert.Equal("abcde", text.Text);
        text.GetDisplayText = value => value.ToUpperInvariant();
        Assert.Equal("ABCDE", text.DisplayText);
        var requests = new List<EditorRequestType>();
        text.ActionRequested += requests.Add;
        text.RequestEditorAction(EditorRequestType.Send);
        Assert.Equal(new[] { EditorRequestType.Send }, requests);
        Assert.Equal(new[] { "editor Send" }, analytics.Events);

        // Typed text goes through the parser, so "007" becomes 7 and is shown back as "7"; setting
        // Value or Text later updates the display either way, and a null parser is refused.
        var number = new ValueEditorFrame<int>(int.Parse);
        ((ITextEditorFrame)number).Text = "007";
        Assert.Equal(7, number.Value);
        Assert.Equal("7", ((ITextFrame)number).Text);
        number.Value = 12;
        Assert.Equal("12", number.DisplayText);
        ((ITextEditorFrame)number).Text = "8";
        Assert.Equal("8", number.DisplayText);
        Assert.Throws<ArgumentNullException>(() => new ValueEditorFrame<int>(null));
    }

    [Fact]
    public void Date_frame_controller_puts_the_read_format_separators_into_typed_text()
    {
        Host.Start();
        var date = new DateTimeFrame { Style = DateInputStyle.Input, ReadFormat = "dd.MM.yyyy" };
        // The separators are inserted only after the frame has been bound, through the date
        // controller.
        Container.GetInstance<IBindingManager>().Bind(new View(), date);

        date.Text = "1203";
        // The '.' characters of "dd.MM.yyyy" sit at indexes 2 and 5, so "1203" becomes "12.03",
        // and a digit beyond the format's length is dropped.
        Assert.Equal("12.03", date.Text);
        date.Text = "12.032024";
        Assert.Equal("12.03.2024", date.Text);
        date.Text = "12.03.20241";
        Assert.Equal("12.03.2024", date.Text);
        Assert.Equal(new Dictionary<int, char> { [2] = '.', [5] = '.' }, date.Positions);
        Assert.Equal("05.01.2024", date.ConvertDateToString(new DateTime(2024, 1, 5)));

        // In Wheel style the typed text is left as it is.
        date.Style = DateInputStyle.Wheel;
        date.Text = "1203";
        Assert.Equal("1203", date.Text);
    }

    [Fact]
    public void Choice_progress_and_value_frames_keep_their_selection_and_values()
    {
        Host.Start();

        var selector = new SelectorFrame<int> { Items = new ObservableCollection<SelectorOption<int>> { new(1, "one"), new(2, "two") } };
        // Value 2 selects index 1; an out-of-range index such as 10 is ignored, and a value not in
        // the items throws.
        selector.Value = 2;
        Assert.Equal(1, selector.SelectedItemIndex);
        Assert.Equal("two", selector.DisplayText);
        selector.SelectedItemIndex = 10;
        Assert.Equal(1, selector.SelectedItemIndex);
        Assert.Throws<ArgumentOutOfRangeException>(() => selector.Value = 3);
        var names = new SelectorFrame<string> { Items = new ObservableCollection<SelectorOption<string>> { new(null, "none"), new("a", "A") } };
        names.Value = "a";
        Assert.Equal("A", names.DisplayText);
        // The default option and (null, "none") count as equal despite their different text, so
        // the set holds a single item.
        Assert.Single(new HashSet<SelectorOption<string>> { default, new(null, "none") });

        var radio = new RadioGroupFrame();
        radio.Items.Add("a");
        radio.Items.Add("b");
        ((IRadioGroupFrame)radio).SelectedItem = "b";
        Assert.Equal(1, radio.SelectedItemIndex);
        // An item that is not in the list sets the index to -1.
        radio.SelectedItem = "missing";
        Assert.Equal(-1, radio.SelectedItemIndex);

        var progress = new ProgressIndicatorFrame { MaxValue = 10, IsIndeterminate = true, Text = "loading" };
        var changes = Changes(progress);
        progress.Value = 4;
        // Setting the same value again raises no second Value change.
        progress.Value = 4;
        Assert.Equal(new[] { "Value" }, changes);

        var value = new ValueFrame<int>();
        ((IValueFrame)value).Text = "42";
        Assert.Equal(42, value.Value);
        var texts = new List<string>();
        value.PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(value.Text)) texts.Add(value.Text); };
        // Setting ValueToString raises a Text change that already carries the new text, "#42".
        value.ValueToString = x => $"#{x}";
        Assert.Equal("#42", value.DisplayText);
        Assert.Equal(new[] { "#42" }, texts);
    }

    class Item(string name, string group)
    {
        public string Name { get; } = name;
        public string Group { get; } = group;
        public override string ToString() => Name;
    }

    [Fact]
    public void List_frame_filters_groups_selects_and_clicks()
    {
        Host.Start();
        var apple = new Item("apple", "fruit");
        var carrot = new Item("carrot", "vegetable");
        var pear = new Item("pear", "fruit");
        var list = new ListFrame<Item>
        {
            DataSource = new ObservableCollection<Item> { apple, carrot },
            GetItemCategory = x => x.Group,
            GetItemId = x => x.Name.Length,
        };
        // Trace: the fruit filter shows only apple; pear, added through the filtered view, also
        // counts, which makes 2; carrot's id is its name length, 6, and setting GetItemCategory
        // makes the list grouped.
        IListFrame untyped = list;

        Assert.False(list.IsFiltered);
        list.Filter = x => x.Group == "fruit";
        Assert.Equal(new[] { apple }, list.DataSource);
        Assert.True(list.IsFiltered);
        list.DataSource.Add(pear);
        Assert.Equal(2, ((IDataSourceProvider)list).ItemsCount);
        Assert.True(untyped.IsGrouped);
        Assert.Equal("vegetable", untyped.GetItemCategory(carrot));
        Assert.Equal(6, untyped.GetItemId(carrot));

        // Indexes refer to the filtered view, so index 1 is pear; narrowing the filter drops that
        // selection, an item that isn't visible can't be selected, and index 5 throws.
        list.SelectedItemsIndexes = new[] { 1 };
        Assert.Same(pear, list.SelectedItem);
        list.Filter = x => x.Name == "apple";
        Assert.Null(list.SelectedItem);
        list.SelectedItem = pear;
        Assert.Null(list.SelectedItem);
        Assert.Throws<IndexOutOfRangeException>(() => list.SelectedItemsIndexes = new[] { 5 });
        list.SelectedItem = null;
        Assert.Empty(list.SelectedItems);

        Item clicked = null;
        list.ItemClick = x => clicked = x;
        untyped.ItemClick(pear);
        Assert.Same(pear, clicked);

        // With no filter, DataSource is the full source, which also gained pear when it was added
        // through the filtered view.
        list.Filter = null;
        var source = list.DataSource;
        Assert.Equal(new[] { apple, carrot, pear }, source);

        list.Filter = x => x.Group == "fruit";
        // Clearing the filtered view removes apple and pear from the source and leaves carrot;
        // clearing the source then empties the view.
        list.DataSource.Clear();
        Assert.Equal(new[] { carrot }, source);
        source.Add(apple);
        source.Clear();
        Assert.Empty(list.DataSource);
    }

    [Fact]
    public void List_frame_soft_refilter_keeps_the_visible_collection()
    {
        Host.Start();
        var items = new ObservableCollection<Item> { new("a", "x"), new("b", "y") };
        var include = "x";
        var list = new ListFrame<Item> { DataSource = items, Filter = item => item.Group == include };
        var visible = list.DataSource;

        include = "y";
        // SoftRefilter applies the changed filter to the same visible collection, whereas Refilter
        // replaces it.
        list.SoftRefilter();
        Assert.Same(visible, list.DataSource);
        Assert.Equal(new[] { "b" }, visible.Select(x => x.Name));

        list.Refilter();
        Assert.NotSame(visible, list.DataSource);
    }

    [Fact]
    public void List_helpers_inflate_the_list_show_an_empty_frame_and_request_pages()
    {
        var host = Host.Start();
        var list = new ListFrame<Item>().WithVirtualScrolling();
        var empty = new TextFrame();
        list.AttachEmptySourceFrame(empty);
        host.Main.Drain();
        // With no data source at all, the empty frame stays hidden; it shows only once an empty
        // collection is set.
        Assert.False(empty.IsVisible());

        list.DataSource = new ObservableCollection<Item>();
        host.Main.Drain();
        Assert.True(empty.IsVisible());

        // Each string is mapped to an Item and added on the main queue; the task returns the
        // original strings, and the list, no longer empty, hides the empty frame.
        var inflated = Task.FromResult(new[] { "a", "b" }).InflateListFrame(list, name => new Item(name, "g"));
        host.Main.RunUntil(() => list.DataSource.Count == 2);
        Assert.Equal(new[] { "a", "b" }, inflated.Result);
        Assert.False(empty.IsVisible());

        var requested = 0;
        list.AsVirtuallyScrollable().NextPageRequested += () => requested++;
        // RequestNextPage raises NextPageRequested once.
        list.AsVirtuallyScrollable().RequestNextPage();
        Assert.Equal(1, requested);
    }

    [Fact]
    public void Map_pin_web_and_image_frames_notify_and_forward_view_events()
    {
        Host.Start();

        var map = new MapFrame { ZoomLevel = 25 };
        // A zoom above the limit is clamped to MAX_LEVEL.
        Assert.Equal(MapFrame.MAX_LEVEL, map.ZoomLevel);
        ((IMapFrame)map).UserLocation = new Location(1, 2);
        Assert.Equal(new Location(1, 2), map.UserLocation);
        var clicked = false;
        var pin = new PushPinFrame { Title = "home", Click = () => clicked = true };
        map.Items.Add(pin);
        ((IPushPinFrame)pin).Click();
        Assert.True(clicked);

        var loaded = new List<Uri>();
        var web = new WebFrame { PageLoadingFinished = loaded.Add };
        ((IWebFrame)web).PageLoadingStarted(new Uri("http://localhost/"));
        ((IWebFrame)web).PageLoadingFinished(new Uri("http://localhost/"));
        Assert.Equal(new[] { new Uri("http://localhost/") }, loaded);

        var uri = new UriImageFrame();
        var base64 = new Base64ImageFrame();
        var bytes = new ByteArrayImageFrame(lowQuality: true);
        var changes = Changes(uri, base64, bytes);
        uri.Uri = "http://localhost/a.png";
        base64.Source = "AAAA";
        bytes.Data = new byte[] { 1 };
        bytes.Width = 10;
        // Each setter raises a change named after its own property, in the order the setters ran;
        // the constructor argument sets LowQuality.
        Assert.Equal(new[] { "Uri", "Source", "Data", "Width" }, changes);
        Assert.True(bytes.LowQuality);
    }
}
