/*
 * Two reuse options a composition registration can name: Shared or NonShared.
 */
namespace SolmeTix.Composition
{
    public enum ReuseScope
    {
        Shared,
        NonShared,
    }
}
