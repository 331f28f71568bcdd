/*
 * Declares a text frame holding a settable value, with a write-only Text and a typed generic form.
 */
namespace SolmeTix
{
    public interface IValueFrame : ITextFrame
    {
        object Value { get; set; }
        new string Text { set; }
    }

    public interface IValueFrame<T> : IValueFrame
    {
        new T Value { get; set; }
    }
}
