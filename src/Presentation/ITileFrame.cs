/*
 * Button frame that adds an image source and an optional count.
 */
namespace SolmeTix.Presentation
{
    public interface ITileFrame: IButtonFrame
    {
        object ImageSource { get; }
        int? Count { get; }
    }
}
