/*
 * Extends the button frame with an image source and an optional count.
 */
namespace SolmeTix
{
    public interface ITileFrame : IButtonFrame
    {
        object ImageSource { get; }
        int? Count { get; }
    }
}
