/*
 * Lists the outcomes of a refresh: completed, failed or timed out.
 */
namespace SolmeTix
{
    public enum RefreshResultEnum
    {
        Completed,
        Failed,
        Timeout
    }
}
