/*
 * Tests for the content builder service. Registered IBuildPart instances are chosen by context
 * string, argument types and result type. Factories create objects, content builders then fill
 * them in priority order, a breakable builder can stop the chain, and async parts are awaited.
 * Start registers each given part as an IBuildPart in a fresh host and returns the service.
 */
using SolmeTix.ContentBuilder;
using Xunit;

namespace SolmeTix.Tests;

public class ContentBuilderTests
{
    public class Animal { public string Name = "animal"; }
    public class Dog : Animal { }
    public interface ICard { List<string> Lines { get; } }
    public class Card : ICard { public List<string> Lines { get; } = new List<string>(); }

    class DogFactory : Factory<Dog>
    {
        public override string Context => "pets";
        /// <summary>
        /// Always builds a Dog, so Create&lt;Animal&gt;("pets") gets a dog, while a request for
        /// string finds neither this factory nor the object factory.
        /// </summary>
        public override bool CanBuild() => true;
        public override Dog Build() => new Dog { Name = "dog" };
    }

    class AnythingFactory : Factory<object>
    {
        public override string Context => "pets";
        public override bool CanBuild() => true;
        public override object Build() => new object();
    }

    class NamedDogFactory : AsyncFactory<string, Dog>
    {
        public override string Context => "pets";
        /// <summary>
        /// Refusing "nobody" makes CreateAsync return null for that name.
        /// </summary>
        public override bool CanBuild(string name) => name != "nobody";
        public override Task<Dog> Build(string name) => Task.FromResult(new Dog { Name = name });
    }

    class CardFactory : Factory<Card>
    {
        public override string Context => "cards";
        public override bool CanBuild() => true;
        public override Card Build() => new Card();
    }

    /// <summary>
    /// Header runs before Title and, through its own attribute, Body runs after Header; Title takes
    /// an extra string, so it runs only when a title is passed.
    /// </summary>
    [RunsBeforeTypes(typeof(TitleBuilder))]
    class HeaderBuilder : ContentBuilder<ICard>
    {
        public override string Context => "cards";
        public override bool CanBuild(ICard card) => true;
        public override void Build(ICard card) => card.Lines.Add("header");
    }

    class TitleBuilder : ContentBuilder<ICard, string>
    {
        public override string Context => "cards";
        public override bool CanBuild(ICard card, string title) => true;
        public override void Build(ICard card, string title) => card.Lines.Add(title);
    }

    [RunsAfterTypes(typeof(HeaderBuilder))]
    class BodyBuilder : ContentBuilder<ICard>
    {
        public override string Context => "cards";
        public override bool CanBuild(ICard card) => true;
        public override void Build(ICard card) => card.Lines.Add("body");
    }

    /// <summary>
    /// Runs before Body and returns Break, so a build that includes it ends with "header", "stop"
    /// and never reaches Body.
    /// </summary>
    [RunsBeforeTypes(typeof(BodyBuilder))]
    class StopBuilder : BreakableContentBuilder<ICard>
    {
        public override string Context => "cards";
        public override bool CanBuild(ICard card) => true;
        public override BuildResult Build(ICard card)
        {
            card.Lines.Add("stop");
            return BuildResult.Break;
        }
    }

    /// <summary>
    /// A part of the app's own that takes four arguments: the fourth comes in args.
    /// </summary>
    class FourArguments : IBuildPart
    {
        public string Context => "sum";
        /// <summary>
        /// Takes three fixed arguments plus an array for the rest, and accepts any argument types
        /// as long as the result type is string.
        /// </summary>
        public bool CanBuild(object arg1, object arg2, object arg3, object[] args) => true;
        public object Build(object arg1, object arg2, object arg3, object[] args) => $"{arg1}{arg2}{arg3}{string.Concat(args)}";
        public Task<object> BuildAsync(object arg1, object arg2, object arg3, object[] args) => Task.FromResult(Build(arg1, arg2, arg3, args));
        public bool IsValidArgumentTypes(Type[] argsTypes, Type resultType) => resultType == typeof(string);
    }

    static IContentBuilderService Start(params IBuildPart[] parts)
    {
        Host.Start(batch =>
        {
            foreach (var part in parts)
                batch.Register<IBuildPart>(() => part);
        });
        return Service<IContentBuilderService>.GetInstance();
    }

    [Fact]
    public void Content_builder_picks_parts_by_argument_and_result_types_in_priority_order()
    {
        var service = Start(new DogFactory(), new AnythingFactory(), new CardFactory(), new BodyBuilder(), new TitleBuilder(), new HeaderBuilder());

        Assert.Equal("dog", service.Create<Animal>("pets").Name);
        // No registered factory for "pets" produces a string, so the result is null.
        Assert.Null(service.Create<string>("pets"));

        var card = service.CreateAndBuild<Card>("cards");
        // CreateAndBuild without a title runs only the builders that take the card alone, in
        // priority order.
        Assert.Equal(new[] { "header", "body" }, card.Lines);
        // Passing "title" selects TitleBuilder, which appends after the lines already there.
        service.Build("cards", card, "title");
        Assert.Equal(new[] { "header", "body", "title" }, card.Lines);
        // An unknown context matches no part and returns null.
        Assert.Null(service.Create<Card>("unknown"));
    }

    [Fact]
    public void Content_builder_awaits_async_parts_and_stops_at_a_break()
    {
        var service = Start(new NamedDogFactory(), new CardFactory(), new BodyBuilder(), new HeaderBuilder(), new StopBuilder());

        Assert.Equal("rex", service.CreateAsync<Dog>("pets", "rex").Result.Name);
        Assert.Null(service.CreateAsync<Dog>("pets", "nobody").Result);
        // An int argument fits no factory in "pets", because NamedDogFactory wants a string and
        // DogFactory takes no arguments.
        Assert.Null(service.Create<Dog>("pets", 42));

        var card = service.CreateAndBuildAsync<Card>("cards").Result;
        Assert.Equal(new[] { "header", "stop" }, card.Lines);
    }

    [Fact]
    public void Content_builder_hands_arguments_past_the_third_to_the_part()
    {
        var service = Start(new FourArguments());

        // "a", "b" and "c" fill the three fixed arguments and "d", "e" arrive in args, so the
        // result is "abc" followed by "de".
        Assert.Equal("abcde", service.Create<string>("sum", "a", "b", "c", "d", "e"));
    }
}
