/*
 * Declares an object that exposes the priority description used to order it among others.
 */
namespace SolmeTix
{
    public interface IPrioritizedObject
    {
        IPriority Priority { get; }
    }
}
