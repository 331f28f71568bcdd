/*
 * Lists where an item sits in a sequence: in the middle, first, last, or alone.
 */
namespace SolmeTix
{
    public enum ItemPositionEnum
    {
        Middle, First, Last, Single
    }
}
