/*
 * Result of a refresh: completed, failed or timed out.
 */
namespace SolmeTix.Presentation.Frames.Extentions
{
    public enum RefreshResultEnum
    {
        Completed,
        Failed,
        Timeout,
    }
}
