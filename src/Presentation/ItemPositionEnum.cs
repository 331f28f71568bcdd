/*
 * Position of an item within a group of items.
 */
namespace SolmeTix.Presentation
{
    public enum ItemPositionEnum
    {
        Middle,
        First,
        Last,
        Single,
    }
}
