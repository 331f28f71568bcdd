/*
 * Frame holding an untyped value whose Text is set-only, plus a typed variant that hides Value
 * with T.
 */
namespace SolmeTix.Presentation.Frames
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
