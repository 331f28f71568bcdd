/*
 * Declares a selector option that pairs an underlying value with the text shown for it.
 */
namespace SolmeTix
{
    public interface ISelectorOption
    {
        object Value { get; }
        string DisplayText { get; }
    }
}
