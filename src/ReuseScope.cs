/*
 * Lists the reuse scopes an instance can be given, shared or non-shared.
 */
namespace SolmeTix
{
    public enum ReuseScope
    {
        Shared,
        NonShared
    }
}
